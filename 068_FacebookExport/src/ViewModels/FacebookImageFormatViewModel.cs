/*
 * Describes one entry in the export format list. IsEnabled and ToolTip allow an entry to be shown
 * but unavailable, with an explanation, as happens to Original when raw items are exported. The
 * values are set once in the constructor.
 */
using PelveNex.ViewModel;
using FacebookExport.Interfaces;

namespace FacebookExport.ViewModels
{
    internal class FacebookImageFormatViewModel : ViewModelBase
    {
        #region construction

        public FacebookImageFormatViewModel(FacebookImageFormat imageFormat, bool isEnabled = true, string toolTip = null)
        {
            ImageFormat = imageFormat;
            IsEnabled = isEnabled;
            ToolTip = toolTip;
        }
        #endregion

        #region Direct sharing model

        public FacebookImageFormat ImageFormat { get; private set; }

        public bool IsEnabled { get; private set; }

        public string ToolTip { get; private set; }

        #endregion
    }
}
