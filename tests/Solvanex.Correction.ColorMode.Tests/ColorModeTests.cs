/*
 * Tests the colour mode palette and its validators against a host initialised with the correction
 * and its filter and style validators. The first test writes through the view model, sees an
 * unlicensed style turned into Original as it is written, and resets. The second checks that
 * nothing is offered without a licence, and how a batch-stage validation treats the style and the
 * filter.
 */
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.ColorMode.Validators;
using Solvanex.Correction.ColorMode.ViewModel;
using Xunit;

namespace Solvanex.Correction.ColorMode.Tests
{
    public class ColorModeTests
    {
        /// <summary>
        /// Both validators are given here so the settings service can run them at their declared
        /// stages.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(ColorModeCorrection), typeof(FilterValidator), typeof(StyleValidator));

        [Fact]
        public void PaletteWritesTheColorSettingsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = new ColorModeViewModel();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            Assert.Equal(new[] { -100f, 100f, 0f }, new[] { palette.MinContrast, palette.MaxContrast, palette.DefaultContrast });
            // Style intensity spans 0 to 200 with 100 as default, unlike the signed contrast
            // range.
            Assert.Equal(new[] { 0f, 200f, 100f }, new[] { palette.MinStyleIntensity, palette.MaxStyleIntensity, palette.DefaultStyleIntensity });

            palette.Active = true;
            palette.Contrast = 20f;
            palette.Saturation = -30f;
            Assert.Equal(20f, settings["ColorModeContrast"]);
            Assert.Equal(-30f, settings["ColorModeSaturation"]);
            // Each edit is validated: without a licence a chosen style falls back to Original.
            palette.Style = ColorModeStyleLocalized.SepiaFp;
            Assert.Equal("Original", settings["ColorModeStyle"]);

            palette.ResetCommand.Execute(null);
            // Reset removes the stored key; the palette reads back the defaults 0 and Original.
            Assert.False(settings.ContainsKey("ColorModeContrast"));
            Assert.Equal(0f, palette.Contrast);
            Assert.Equal(ColorModeStyleLocalized.Original, palette.Style);
        }

        [Fact]
        public void WithoutALicenceNoStyleOrFilterIsOfferedAndAnExportDropsTheFilter()
        {
            var palette = new ColorModeViewModel();
            Assert.Empty(palette.AvailableStyles);
            Assert.Empty(palette.AvailableFilters);
            Assert.False(palette.StylesAndFiltersEnabled);

            var settings = new CorrectionSettings();
            settings["ColorModeStyle"] = "Selenium";
            settings["ColorModeFilter"] = "Red";
            settings["ColorModeFilterIntensity"] = 150f;
            // The settings service runs each validator at the stages it declares: the filter is
            // checked before an export too, the style only when settings are loaded or applied.
            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null, ValidatorCompatibility.WhenBatchProcessingItem);
            // Trace: at the batch stage only the filter validator runs, so the filter becomes
            // Original while the style stays Selenium and the intensity 150 is kept.
            Assert.Equal("Selenium", settings["ColorModeStyle"]);
            Assert.Equal("Original", settings["ColorModeFilter"]);
            Assert.Equal(150f, settings["ColorModeFilterIntensity"]);
        }
    }
}
