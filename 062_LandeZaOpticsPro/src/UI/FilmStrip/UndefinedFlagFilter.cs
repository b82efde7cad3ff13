/*
 * Supplies a shared MEF filter part with a lazily loaded icon and a visibility switch tied to a
 * preferences setting.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// Keeps images whose pick flag is ShouldProcess.Maybe (unflagged), listed as untagged.
    /// </summary>
    [DopItemFilter(101)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UndefinedFlagFilter : DopItemFilterBase
    {
        public UndefinedFlagFilter()
            :
            base(Resources.FilterUntagged, "UndefinedFlagFilter", (ExportStatusViewModel x) => x.ShouldProcess)
        {
        }

        /// <summary>
        /// Because the field is static and lazy, the image loads on the first Icon1 read and is
        /// then reused by every instance.
        /// </summary>
        private static readonly Lazy<BitmapImage> LabelYellow =
            new Lazy<BitmapImage>(() => ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/labelOff.png"));

        public override BitmapImage Icon1 => LabelYellow.Value;

        /// <summary>
        /// The filter is hidden when PrefsShowThumbnailYNP equals 1, the same setting YesFlagFilter
        /// checks.
        /// </summary>
        public override bool IsVisible => Settings.Default.PrefsShowThumbnailYNP != 1;

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            // This is an exact match on Maybe, so Yes items are left to YesFlagFilter.
            return itemViewModel.ExportStatusViewModel.ShouldProcess == Interfaces.ShouldProcess.Maybe;
        }
    }
}
