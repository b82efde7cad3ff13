/*
 * Filter that matches items that are currently exporting. It shows the process-running icon and
 * has one shared MEF instance.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(52)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RunningFilter : DopItemFilterBase {
        /// <summary>
        /// Lazy, so the icon is decoded only when Icon1 is first read, and the single instance is
        /// then reused.
        /// </summary>
        private static readonly System.Lazy<System.Windows.Media.Imaging.BitmapImage> ProcessRunning = new System.Lazy<System.Windows.Media.Imaging.BitmapImage>(
            ()=>ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/processRunning.png"));
        
        public RunningFilter()
            : base(Resources.FilterProcessingRunning, "RunningFilter", x => x.IsExporting)
        {
        }

        public override System.Windows.Media.Imaging.BitmapImage Icon1 {
            get {
                return ProcessRunning.Value;
            }
        }

        /// <summary>
        /// Reads IsExporting live from the item's ExportStatusViewModel, which is the same property
        /// the constructor's selector refers to, so a finished export stops matching.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return itemViewModel.ExportStatusViewModel.IsExporting;
        }
    }
}
