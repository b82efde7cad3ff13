namespace FlickrExport.Plugin
{
    using LandeZa.OpticsPro.Interfaces.Progression;

    /// <summary>
    /// Represent the export progression window options.
    /// </summary>
    internal class FlickrExportProgressionOptions : IProgressionWindowOptions
    {
        /// <summary>
        /// Gets a value indicating whether to create a custom thread.
        /// </summary>
        public bool CreateCustomThread
        {
            // No dedicated thread is created for the progression.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether to show a modal progress window.
        /// </summary>
        public bool ShowModalProgressWindow
        {
            // The progress window is not modal, so the application stays usable during the upload.
            get { return false; }
        }
    }
}
