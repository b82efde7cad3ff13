/*
 * Filter that matches items whose export status reports errors. It shows the process-error icon
 * and has one shared MEF instance.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(54)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProcessErrorFilter : DopItemFilterBase {
        /// <summary>
        /// Lazy, so the icon is decoded on the first read of Icon1 and shared by all instances.
        /// </summary>
        private static readonly System.Lazy<System.Windows.Media.Imaging.BitmapImage> ProcessError = new System.Lazy<System.Windows.Media.Imaging.BitmapImage>(
            ()=>ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/processError.png"));
        
        public ProcessErrorFilter()
            : base(Resources.FilterProcessingDoneError, "ProcessErrorFilter", x => x.HasErrors)
        {
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon1 {
            get {
                return ProcessError.Value;
            }
        }

        /// <summary>
        /// Reads HasErrors live from the item's ExportStatusViewModel, so the result follows the
        /// current export state. The selector passed to the base points at the same property.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return itemViewModel.ExportStatusViewModel.HasErrors;
        }
    }
}
