// Written for the build: the histogram palette (UI/FineTune/Palettes/HistoPalette.cs) shows the view
// of the correction plug-in whose UIIdentifier is E8BD93EC-E548-4DC6-B87F-0A82534B4134, which no part
// of the tree holds. Written as the palette plug-ins are (098's CorrectionPluginBase), with only what
// HistoPalette and the palette host use.
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using Solvanex.Correction.Common.Plugin;

namespace LandeZa.OpticsPro.UI.FineTune.Histogram
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class HistogramCorrectionPlugin : CorrectionPluginBase<HistogramPaletteView, HistogramViewModel>
    {
        private readonly Guid identifier = new Guid("{E8BD93EC-E548-4DC6-B87F-0A82534B4134}");

        public override Guid UIIdentifier => this.identifier;

        public override string DisplayName => Resources.PaletteHistogram;

        /// <summary>
        /// Information type: the palette shows the image rather than editing it.
        /// </summary>
        public override CorrectionType CorrectionType => default(CorrectionType);

        protected override HistogramViewModel GenerateViewModel()
        {
            // The image of the customize tab's viewer.
            return new HistogramViewModel(MainWindow.MainWin.FineTuneCtrl.ViewerContext);
        }
    }
}
