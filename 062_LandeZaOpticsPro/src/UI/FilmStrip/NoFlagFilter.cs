/*
 * Filter that matches items whose export status has ShouldProcess equal to No. It shows a red
 * label icon and is offered only when the thumbnail setting is not 1.
 */
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(102)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NoFlagFilter : DopItemFilterBase {
        /// <summary>
        /// Loaded once, on the first read of Icon1.
        /// </summary>
        private static readonly System.Lazy<BitmapImage> LabelRed = new System.Lazy<BitmapImage>(() => ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/labelRed.png"));
        
        public NoFlagFilter()
            : base(Resources.FilterRejected, "NoFlagFilter", (ExportStatusViewModel x) => x.ShouldProcess)
        {
        }

        public override BitmapImage Icon1 {
            get {
                return LabelRed.Value;
            }
        }
        
        public override bool IsVisible
        {
            get
            {
                // Reports false while PrefsShowThumbnailYNP equals 1; any other value makes it
                // visible.
                return Settings.Default.PrefsShowThumbnailYNP != 1;
            }
        }

        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return (itemViewModel.ExportStatusViewModel.ShouldProcess == ShouldProcess.No);
        }

    }
}
