/*
 * Defines a shared MEF filter part that keeps items whose export status has IsWaiting set, shown
 * with a lazily loaded icon.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemFilter(51)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WaitingFilter : DopItemFilterBase
    {
        public WaitingFilter()
            : base(Resources.FilterProcessingWaiting, "WaitingFilter", (ExportStatusViewModel x) => x.IsWaiting)
        {
        }

        /// <summary>
        /// Because the field is a static Lazy, the image loads on the first Icon1 read and is
        /// reused after that.
        /// </summary>
        private static readonly Lazy<BitmapImage> ProcessWaiting =
            new Lazy<BitmapImage>(() => ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/processWaiting.png"));

        public override BitmapImage Icon1 => ProcessWaiting.Value;

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            // This is the same flag WaitingStatusSorter sorts by, so both treat the same items as
            // waiting.
            return itemViewModel.ExportStatusViewModel.IsWaiting;
        }
    }
}
