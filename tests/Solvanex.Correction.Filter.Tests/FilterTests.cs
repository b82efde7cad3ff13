/*
 * Checks the colour filter correction in two ways. The palette view model writes the intensity
 * into a CorrectionSettings store through a test controller and clears it on reset.
 * FilterValidator turns the tint off without a licence. Both tests share a static locator, whose
 * setup registers FilterCorrection once, and a FilterFeature built from the five FilmPack
 * features, which the tests expect to report itself unactivated.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.Filter.Feature;
using Solvanex.Correction.Filter.Validators;
using Solvanex.Correction.Filter.ViewModel;
using Xunit;

namespace Solvanex.Correction.Filter.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// Kept in a static field so the host is set up once, when the class is first used, before
        /// either test runs; the first test takes its activation service from it.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(FilterCorrection));

        // As MEF makes it from every FilmPack version of 085.
        private static readonly IFilterFeature Feature = new FilterFeature(new IFilmPackFeature[]
        {
            ProductFeatures.Get<IFilmPackFeature>("FilmPack1Feature"), ProductFeatures.Get<IFilmPackFeature>("FilmPack2Feature"),
            ProductFeatures.Get<IFilmPackFeature>("FilmPack3Feature"), ProductFeatures.Get<IFilmPackFeature>("FilmPack4Feature"),
            ProductFeatures.Get<IFilmPackFeature>("FilmPack5Feature")
        });

        [Fact]
        public void PaletteWritesTheTintAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            // The palette gets the activation service, a SyncDispatcherHelper, the shared feature
            // and the colour-filter restriction, the same restriction the validator test uses.
            var palette = new FilterViewModel(Locator.GetService<IActivationService>(), new SyncDispatcherHelper(), Feature, LandeZaActivation.ColorFilterRestriction.Instance);
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // Range and default are read before anything is written: 0 to 200 with 100 as default,
            // the value reset is expected to bring back below.
            Assert.Equal(new[] { 0f, 200f, 100f }, new[] { palette.MinFilterIntensity, palette.MaxFilterIntensity, palette.DefaultFilterIntensity });

            // The switch is set first; the write of 60 is then expected under the engine key
            // ColorModeFilterIntensity.
            palette.Active = true;
            palette.FilterIntensity = 60f;
            Assert.Equal(60f, settings["ColorModeFilterIntensity"]);

            // Reset removes the key rather than writing 100, so the palette falls back to the
            // default: FilterIntensity reads 100 and Filter reads CoolTone.
            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("ColorModeFilterIntensity"));
            Assert.Equal(100f, palette.FilterIntensity);
            Assert.Equal(ColorModeFilter.CoolTone, palette.Filter);
            // Without a FilmPack licence the palette is hidden and offers no tint.
            Assert.False(palette.IsVisible);
            Assert.Empty(palette.AvailableFilters);
        }

        [Fact]
        public void UnlicensedTintIsSwitchedOffButKept()
        {
            // The test only holds while the shared feature is unactivated.
            Assert.False(Feature.IsActivated);
            var settings = new CorrectionSettings();
            settings["ColorFilterActive"] = true;
            settings["ColorModeFilter"] = "Red";

            // The validator runs directly on the parameters over the raw settings, with a null
            // item.
            new FilterValidator(LandeZaActivation.ColorFilterRestriction.Instance).ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);

            // Only the active flag changes; the filter name stays Red.
            Assert.Equal(false, settings["ColorFilterActive"]);
            Assert.Equal("Red", settings["ColorModeFilter"]);
        }
    }
}
