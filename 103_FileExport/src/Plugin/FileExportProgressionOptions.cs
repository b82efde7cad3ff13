using LandeZa.OpticsPro.Interfaces.Progression;

namespace FileExport.Plugin
{
    /// <summary>
    /// Provides information defining some specializations for showing export process when exporting files.
    /// </summary>
    internal class FileExportProgressionOptions : IProgressionWindowOptions
    {
        #region IProgressionWindowOptions Members

        /// <summary>
        /// Value indicating whether the export should be done on a specific thread. This should usually be false.
        /// </summary>
        public bool CreateCustomThread
        {
            // The export does not ask for a dedicated thread.
            get { return false; }
        }

        /// <summary>
        /// Tells if the export progression window is shown as a modal window.
        /// </summary>
        public bool ShowModalProgressWindow
        {
            // The progress window is non-modal, so the main window stays usable while it is open.
            get { return false; }
        }

        #endregion IProgressionWindowOptions Members
    }
}
