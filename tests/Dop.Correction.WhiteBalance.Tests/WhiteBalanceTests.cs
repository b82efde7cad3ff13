using System;
using System.Collections.Generic;
using System.Reflection;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.WhiteBalance;
using Solvanex.Correction.WhiteBalance.Converters;
using Solvanex.Correction.WhiteBalance.Validator;
using Xunit;
using Color = PelveNex.Color;

namespace Dop.Correction.WhiteBalance.Tests
{
    public class WhiteBalanceTests
    {
        private static readonly Type Part = typeof(ColorConverter);

        static WhiteBalanceTests()
        {
            // The part's exports as the program finds them: both corrections and both validators.
            PaletteTestHost.Init(
                Part.Assembly.GetType("Solvanex.Correction.WhiteBalance.WhiteBalanceCorrectionRaw"),
                Part.Assembly.GetType("Solvanex.Correction.WhiteBalance.WhiteBalanceCorrectionRgb"),
                typeof(WhiteBalanceProcessingValidator),
                typeof(WhiteBalanceRawInputImageColorValidator));
        }

        private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        private static void Set(object o, string name, object value) => o.GetType().GetProperty(name).SetValue(o, value);

        [Fact]
        public void RgbPaletteTemperatureReachesTheSettingsAndResetRestoresTheDefault()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            var palette = PaletteTestHost.NewToolPalette<CorrectionPaletteViewModelBase<IWhiteBalanceCorrectionRgb>>(
                Part.Assembly.GetType("Solvanex.Correction.WhiteBalance.ViewModel.WhiteBalanceViewModelRgb"));
            palette.InitializeController(controller);
            // The slider's range and default come from the settings interface.
            Assert.Equal(2000f, Get(palette, "MinRgbTemperature"));
            Assert.Equal(10000f, Get(palette, "MaxRgbTemperature"));
            Assert.Equal(5200f, Get(palette, "DefaultRgbTemperature"));

            palette.Active = true;
            controller.SetValue<IWhiteBalanceCorrectionRgb>(c => c.RgbColor, Color.FromRgb(255, 0, 51));
            // A picked colour is stored in the engine's form.
            Assert.Equal(new[] { 1.0, 0.0, 0.2 }, (double[])settings["WhiteBalanceRGBColor"]);

            Set(palette, "RgbTemperature", 6000f);
            Assert.Equal(6000f, settings["WhiteBalanceRGBTemperature"]);
            // A temperature replaces the picked colour.
            Assert.False(settings.ContainsKey("WhiteBalanceRGBColor"));

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("WhiteBalanceRGBTemperature"));
            Assert.Equal(5200f, Get(palette, "RgbTemperature"));
            Assert.True(palette.Active);
        }

        [Fact]
        public void RawPresetMakesTemperatureAndTintAutomaticWhenProcessing()
        {
            var settings = new CorrectionSettings();
            settings["WhiteBalanceRawPreset"] = "Daylight";
            settings["WhiteBalanceRawTemperature"] = 6000f;
            settings["WhiteBalanceRawTint"] = 5f;

            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null, ValidatorCompatibility.WhenBatchProcessingItem);

            Assert.Equal(true, settings["WhiteBalanceRawTemperatureAuto"]);
            Assert.Equal(true, settings["WhiteBalanceRawTintAuto"]);
            Assert.False(settings.ContainsKey("WhiteBalanceRawTemperature"));
            Assert.False(settings.ContainsKey("WhiteBalanceRawTint"));

            // A manual preset keeps the user's values and turns both automatic flags off.
            settings["WhiteBalanceRawPreset"] = "ManualTemp";
            settings["WhiteBalanceRawTemperature"] = 6000f;
            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null, ValidatorCompatibility.WhenPreviewProcessingItem);

            Assert.Equal(false, settings["WhiteBalanceRawTemperatureAuto"]);
            Assert.Equal(6000f, settings["WhiteBalanceRawTemperature"]);
        }

        /// <summary>The settings of an unprocessed raw image whose metadata name a camera body.</summary>
        private class RawItemSource : ICustomizeContextSource
        {
            public RawItemSource(ICorrectionSettings settings, long bodyId)
            {
                SourceSettings = settings;
                var metadata = ItemProxy.Of<IDOPMetadata>(new Dictionary<string, object> { { "BodyId", (long?)bodyId }, { "IsRaw", true } });
                var source = ItemProxy.Of<IDopSource>(new Dictionary<string, object> { { "Metadata", metadata } });
                AssociatedItem = ItemProxy.Of<IDopItem>(new Dictionary<string, object> { { "Source", source }, { "HasMetadata", true } });
            }

            public event Action RotationChanged { add { } remove { } }
            public IDopItem AssociatedItem { get; }
            public ICorrectionSettings SourceSettings { get; }
        }

        [Fact]
        public void RawPaletteOfAnUncalibratedBodyOffersAsShotAndCustomOnly()
        {
            var settings = new CorrectionSettings();
            settings["WhiteBalanceRawPreset"] = "Daylight";
            // 1013 is Body_Canon5D; the locator is the one the static constructor started.
            var locator = PaletteTestHost.Init();
            var controller = new CorrectionSettingsController(new RawItemSource(settings, 1013),
                locator.GetService<ICustomizeContextService>(), PaletteTestHost.Service, locator.GetService<IActivationService>());
            var palette = PaletteTestHost.NewToolPalette<CorrectionPaletteViewModelBase<IWhiteBalanceCorrectionRaw>>(
                Part.Assembly.GetType("Solvanex.Correction.WhiteBalance.ViewModel.WhiteBalanceViewModelRaw"));
            // NewToolPalette runs only the base constructor: what the view model's own constructor
            // and field initializers make is set here.
            palette.GetType().GetProperty("TemperatureConverter").SetValue(palette, new ExponentialConverter());
            palette.GetType().GetField("availableWhiteBalancePresets", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(palette, new List<WhiteBalanceColorPreset>());
            palette.InitializeController(controller);

            // The stand-in engine has calibrated no body: none of its presets is known.
            Assert.Equal("AsShot ManualOrCustom", string.Join(" ", (IEnumerable<WhiteBalanceColorPreset>)Get(palette, "AvailableColorPresets")));

            // (Reading the stored Daylight back would switch it to AsShot through the WPF
            // dispatcher, which Mono lacks.) A preset chosen on the palette reaches the settings; a
            // manual one turns the automatic temperature and tint off.
            Set(palette, "RawPreset", WhiteBalanceColorPreset.ManualOrCustom);
            Assert.Equal("ManualTemp", settings["WhiteBalanceRawPreset"]);
            Assert.Equal(false, settings["WhiteBalanceRawTemperatureAuto"]);
            Assert.Equal(false, settings["WhiteBalanceRawTintAuto"]);
        }

        [Fact]
        public void UnchangedPickingRadiusIsOneOfTheOfferedChoices()
        {
            // The choices are 0 (single pixel), 1 (3x3 pixels) and 2 (5x5 pixels).
            var settings = Part.Assembly.GetType("Solvanex.Correction.WhiteBalance.Properties.Settings").GetProperty("Default").GetValue(null);
            Assert.InRange((uint)Get(settings, "PickColorRadius"), 0u, 2u);
        }

        [Fact]
        public void EmptyColorIsTransparentAndOtherLengthsAreRefused()
        {
            // The upgraders' empty array is "no colour".
            var parameter = PaletteTestHost.Service.GetReadOnlyParameter<IWhiteBalanceCorrectionRaw>(
                new Dictionary<string, object> { { "WhiteBalanceRawInputImageColor", new double[0] } }, c => c.RawColor);
            Assert.Equal(Color.Transparent, parameter.GetValue<Color>());
            Assert.Throws<ArgumentOutOfRangeException>(() => new ColorConverter().ConvertFrom(new[] { 1.0, 0.5 }));
        }
    }
}
