/*
 * Checks two watermark parts. The control view model writes its position through to the watermark
 * it wraps and raises PropertyChanged, and it reads preview visibility and the browse label from
 * that watermark on each get. The watermark correction, found through MEF, keeps opacity within
 * 0..1 and stores the scale mode by name in the settings it is given. The second test composes the
 * settings service's own assembly with a type catalog holding only the correction, and calls
 * InitService before GetParameters.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Watermark;
using Solvanex.Correction.Watermark.ViewModel;
using Xunit;

namespace Solvanex.Correction.Watermark.Tests
{
    public class WatermarkTests
    {
        [Fact]
        public void ViewModelPlacesTheOutputWatermark()
        {
            // As the output settings (093) build it over an output's watermark.
            var watermark = new LandeZa.OpticsPro.DopCommon.OutputSettings.Watermark();
            var viewModel = new WatermarkControlViewModel(watermark);
            var raised = new List<string>();
            viewModel.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            Assert.False(viewModel.IsPreviewVisible);
            Assert.Equal("Choose a watermark image...", viewModel.BrowseLabel);

            viewModel.Position = new Point(0, 0.5);
            Assert.Equal(new Point(0, 0.5), watermark.Position);
            Assert.Contains("Position", raised);

            // FileName is set on the watermark itself, not through the view model, so the next two
            // values are read from the wrapped object; the label is the file name part of the
            // path.
            watermark.FileName = "/pictures/logo.png";
            Assert.True(viewModel.IsPreviewVisible);
            Assert.Equal("logo.png", viewModel.BrowseLabel);

            // Without a watermark the default corner is shown.
            Assert.Equal(LandeZa.OpticsPro.DopCommon.OutputSettings.Watermark.DefaultPosition, new WatermarkControlViewModel(null).Position);
        }

        [Fact]
        public void WatermarkCorrectionKeepsItsValuesInRange()
        {
            // The program finds the correction in its catalog (a TypeCatalog here: the assembly
            // also holds a WPF control, which Mono can't load).
            var correction = typeof(IWatermarkCorrection).Assembly.GetType("Solvanex.Correction.Watermark.WatermarkCorrection");
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(ICorrectionSettingsService).Assembly),
                new TypeCatalog(correction));
            // GetExportedValue throws unless the catalogs yield exactly one IService export.
            var service = (ICorrectionSettingsService)new CompositionContainer(catalog).GetExportedValue<IService>();
            service.InitService();

            var settings = new Dictionary();
            var parameters = service.GetParameters(settings);
            var opacity = parameters.GetCorrectionParameter<IWatermarkCorrection>(c => c.Opacity);

            Assert.True(opacity.SetValue(0.5f, true));
            // Out of 0..1 the range validator refuses the value.
            Assert.False(opacity.SetValue(1.5f, true));
            // The refused 1.5 left the stored 0.5 unchanged.
            Assert.Equal(0.5f, settings["WatermarkOpacity"]);

            parameters.GetCorrectionParameter<IWatermarkCorrection>(c => c.ScaleMode).SetValue(ScaleMode.RelativeToInputImage, true);
            Assert.Equal("RelativeToInputImage", settings["WatermarkScaleMode"]);
        }
    }
}
