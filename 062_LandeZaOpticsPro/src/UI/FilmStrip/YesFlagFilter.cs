/*
 * Defines a shared MEF filter part that keeps items whose ShouldProcess value is Yes, shown with a
 * lazily loaded label icon.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemFilter(100)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class YesFlagFilter : DopItemFilterBase
    {
        public YesFlagFilter()
            : base(Resources.FilterPicked, "YesFlagFilter", (ExportStatusViewModel x) => x.ShouldProcess)
        {
        }

        /// <summary>
        /// Because the field is a static Lazy, the image loads on the first Icon1 read and is
        /// shared by every instance.
        /// </summary>
        private static readonly Lazy<BitmapImage> LabelGreen =
            new Lazy<BitmapImage>(() => ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/labelGreen.png"));

        public override BitmapImage Icon1 => LabelGreen.Value;

        /// <summary>
        /// The filter is hidden when PrefsShowThumbnailYNP is 1, together with UndefinedFlagFilter;
        /// BeginGroup below is true, as in UnprocessableFilter.
        /// </summary>
        public override bool IsVisible => Settings.Default.PrefsShowThumbnailYNP != 1;

        public override bool BeginGroup => true;

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            return itemViewModel.ExportStatusViewModel.ShouldProcess == Interfaces.ShouldProcess.Yes;
        }
    }
}
