using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Xunit;

namespace Solvanex.Correction.Grain.Tests
{
    // The part holds the grain settings' interface only (no correction class reads it yet): a
    // descriptor as the palette parts write theirs lets the settings service read it.
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GrainDescriptor : IGrainCorrection, ICorrectionDescriptor<IGrainCorrection>
    {
        public bool Active { get; set; }
        public GrainType GrainType { get; set; }
        public FilmFormat GrainFilmFormat { get; set; }
        public int GrainIntensity { get; set; }
        public float GrainSize { get; set; }
        public float GrainSizeAutoOutput { get; set; }
        public bool GrainSizeAuto { get; set; }
    }

    public class GrainTests
    {
        [Fact]
        public void GrainSettingsAreStoredUnderTheEngineKeysAndRanges()
        {
            var catalog = new AggregateCatalog(new AssemblyCatalog(typeof(ICorrectionSettingsService).Assembly), new TypeCatalog(typeof(GrainDescriptor)));
            var service = (ICorrectionSettingsService)new CompositionContainer(catalog).GetExportedValue<IService>();
            service.InitService();
            var settings = new Dictionary();
            var parameters = service.GetParameters(settings);

            Assert.Equal(GrainType.Original, parameters.GetCorrectionParameter<IGrainCorrection>(c => c.GrainType).GetDefaultValue());
            // The manual film format is stored as "Custom" (the name 096's 7.x upgrader writes).
            parameters.GetCorrectionParameter<IGrainCorrection>(c => c.GrainFilmFormat).SetValue(FilmFormat.Manual);
            parameters.GetCorrectionParameter<IGrainCorrection>(c => c.GrainType).SetValue(GrainType.IllfordDelta400);
            Assert.Equal("Custom", settings["GrainFilmFormat"]);
            Assert.Equal("IllfordDelta400", settings["GrainType"]);
            // Intensity stays within 0..200 and the size within 1..10.
            Assert.False(parameters.GetCorrectionParameter<IGrainCorrection>(c => c.GrainIntensity).SetValue(250));
            Assert.False(parameters.GetCorrectionParameter<IGrainCorrection>(c => c.GrainSize).SetValue(0.5f));
        }
    }
}
