// Written for the histogram palette's plug-in (HistogramCorrectionPlugin.cs): its view.
using System.Windows.Controls;
using Solvanex.Correction.Common.View;

namespace LandeZa.OpticsPro.UI.FineTune.Histogram
{
    internal partial class HistogramPaletteView : UserControl, IPaletteBase
    {
        public HistogramPaletteView()
        {
            InitializeComponent();
        }
    }
}
