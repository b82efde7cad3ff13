/*
 * Filter that matches items whose export status reports finished processing. It shows the
 * process-done icon and has one shared MEF instance.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    [DopItemFilter(53)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProcessedFilter : DopItemFilterBase {
        /// <summary>
        /// Lazy, so the icon is decoded on the first read of Icon1 and then reused.
        /// </summary>
        private static readonly System.Lazy<System.Windows.Media.Imaging.BitmapImage> ProcessDone = new System.Lazy<System.Windows.Media.Imaging.BitmapImage>(
            ()=>ConvertToBitmapImage("pack://application:,,,/GartaRix;component/UI/Resources/processDone.png"));
        
        public ProcessedFilter()
            : base(Resources.FilterProcessingDoneOk, "ProcessedFilter", x => x.IsDone)
        {
        }

        public override  System.Windows.Media.Imaging.BitmapImage Icon1 {
            get {
                return ProcessDone.Value;
            }
        }

        /// <summary>
        /// Reads IsDone live from the item's ExportStatusViewModel. This is the same property the
        /// selector in the constructor refers to, so both stay in step.
        /// </summary>
        protected override bool DoFilter(DopItemViewModel itemViewModel) {
            return itemViewModel.ExportStatusViewModel.IsDone;
        }
    }
}
