/*
 * A fixed, immutable choice in the image-format list, optionally disabled with a tooltip that
 * explains why.
 */
namespace FlickrExport.ViewModels
{
    using PelveNex.ViewModel;

    using FlickrExport.Interfaces;

    internal class FlickrImageFormatViewModel : ViewModelBase
    {
        /// <summary>
        /// By default the choice is enabled and has no tooltip.
        /// </summary>
        public FlickrImageFormatViewModel(FlickrImageFormat imageFormat, bool isEnabled = true, string toolTip = null)
        {
            this.ImageFormat = imageFormat;
            this.IsEnabled = isEnabled;
            this.ToolTip = toolTip;
        }

        public FlickrImageFormat ImageFormat { get; private set; }

        public bool IsEnabled { get; private set; }

        public string ToolTip { get; private set; }
    }
}
