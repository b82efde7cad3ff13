/*
 * Sets the progress window for this export to run without its own thread and without a modal
 * dialog.
 */
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Common;
using FacebookExport.Properties;
using Solvanex.Export.Common.Upload;
using LandeZa.OpticsPro.DopCommon.Converters;

namespace FacebookExport.Plugin
{
    internal class FacebookExportProgressionOptions : IProgressionWindowOptions
    {
        #region IProgressionWindowOptions implementation

        public bool CreateCustomThread { get { return false; } }
        public bool ShowModalProgressWindow { get { return false; } }

        #endregion

    }
}
