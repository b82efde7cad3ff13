/*
 * Checks the toning validators against unlicensed features. ToningValidator, given the colour-mode
 * style restriction, is expected to switch toning off and replace a Selenium style with Landscape
 * while keeping the intensity. SplitToningValidator, given a SplitToningFeature over FilmPack 5
 * that reports itself unactivated, is expected to set split mode back to single and leave the
 * low-light style as stored.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.Toning.Feature;
using Solvanex.Correction.Toning.Validators;
using Xunit;

namespace Solvanex.Correction.Toning.Tests
{
    // The palette's view model builds WPF brushes and pictures in its static constructor
    // (PresentationCore, which Mono lacks), so it is not loaded here.
    public class ToningTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(ToningCorrection));

        [Fact]
        public void UnlicensedToningStyleIsSwitchedOffAndReplacedByLandscape()
        {
            var settings = new CorrectionSettings();
            settings["ToningActive"] = true;
            settings["ColorModeStyle"] = "Selenium";
            settings["ColorModeStyleIntensity"] = 80f;

            new ToningValidator(LandeZaActivation.ColorModeStyleRestriction.Instance).ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);

            Assert.Equal(false, settings["ToningActive"]);
            // The style is replaced, whereas the filter validator keeps its tint; the intensity 80
            // stays.
            Assert.Equal("Landscape", settings["ColorModeStyle"]);
            Assert.Equal(80f, settings["ColorModeStyleIntensity"]);
        }

        [Fact]
        public void WithoutFilmPackNeitherToningIsOfferedAndSplitToningTurnsBackIntoSingle()
        {
            var filmPack5 = ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature");
            // Toning is built from the FilmPack 2 and 5 features and split toning from FilmPack 5
            // alone; both are checked as unactivated before validation.
            var toning = new ToningFeature(new IFilmPackFeature[] { ProductFeatures.Get<IFilmPackFeature>("FilmPack2Feature"), filmPack5 });
            ISplitToningFeature splitToning = new SplitToningFeature(filmPack5);
            Assert.False(toning.IsActivated);
            Assert.False(splitToning.IsActivated);

            var settings = new CorrectionSettings();
            settings["ToningMode"] = "split";
            settings["LowlightToningStyle"] = "Iron";
            // Only the split toning validator runs; the toning feature is checked but passed to no
            // validator.
            new SplitToningValidator(splitToning).ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);

            Assert.Equal("single", settings["ToningMode"]);
            Assert.Equal("Iron", settings["LowlightToningStyle"]);
        }
    }
}
