/*
 * Defines a shared MEF filter part that keeps items whose export status says they cannot be
 * processed, shown with a warning icon.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemFilter(50)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UnprocessableFilter : DopItemFilterBase
    {
        public UnprocessableFilter()
            :
            base(Resources.FilterBadImages, "UnprocessableFilter", (ExportStatusViewModel x) => x.CanProcess)
        {
        }

        /// <summary>
        /// The image loads once, on the first Icon1 read, and the static Lazy shares it with all
        /// instances.
        /// </summary>
        private static readonly Lazy<BitmapImage> ProcessWarning =
            new Lazy<BitmapImage>(() => ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/processWarning.png"));

        public override BitmapImage Icon1 => ProcessWarning.Value;

        /// <summary>
        /// This is true, as in YesFlagFilter; IsVisible is not overridden here, so the base value
        /// applies.
        /// </summary>
        public override bool BeginGroup => true;

        protected override bool DoFilter(DopItemViewModel itemViewModel)
        {
            return !itemViewModel.ExportStatusViewModel.CanProcess;
        }
    }
}
