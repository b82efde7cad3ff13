using System;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Lighting;
using Solvanex.Correction.Lighting.Helper;
using Solvanex.Correction.Lighting.Validator;
using Xunit;

namespace Dop.Correction.Lighting.Tests
{
    public class LightingTests
    {
        private static readonly Type Part = typeof(ILightingCorrection);

        static LightingTests()
        {
            // The part's exports as the program finds them: the correction, the helper that the
            // export analytics ask for, and the engine option validators.
            PaletteTestHost.Init(
                Part.Assembly.GetType("Solvanex.Correction.Lighting.LightingCorrection"),
                typeof(SmartLightingCorrectionHelper),
                typeof(EnableCurvesV2Validator),
                typeof(EnableNoiseLimitationValidator),
                typeof(UseBlackWhitePointsTuningValidator),
                typeof(UseOptimizationActiveValidator),
                typeof(UseSmoothClippingActiveValidator));
        }

        private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        private static void Set(object o, string name, object value) => o.GetType().GetProperty(name).SetValue(o, value);

        [Fact]
        public void LegacySliderLeavesAutoAndResetRestoresTheDefault()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            controller.SetValue<ILightingCorrection>(c => c.LightingMode, LightingMode.Legacy);
            // The palette's sliders of the legacy mode (the LightingV1 grid).
            var sliders = (CorrectionPaletteViewModelBase<ILightingCorrection>)Activator.CreateInstance(
                Part.Assembly.GetType("Solvanex.Correction.Lighting.ViewModel.LightingV1ViewModel"), true);
            sliders.InitializeController(controller);
            Assert.Equal(150f, Get(sliders, "MaxIntensity"));
            Assert.Equal(true, Get(sliders, "IsAuto"));

            Set(sliders, "Intensity", 90f);
            Assert.Equal(90f, settings["LightingIntensity"]);
            Assert.Equal(false, settings["LightingIntensityAuto"]);
            Assert.Equal(false, Get(sliders, "IsAuto"));

            // The palette's reset (ResetCommand of LightingPaletteViewModel, whose tool arguments
            // can't be made without WPF) removes the correction's values.
            controller.RemoveParameters<ILightingCorrection>();
            Assert.False(settings.ContainsKey("LightingIntensity"));
            Assert.Equal(70f, Get(sliders, "Intensity"));
            Assert.Equal(true, Get(sliders, "IntensityAuto"));
            // The mode is back to the default Smart Lighting one, which hides these sliders.
            Assert.Equal(false, Get(sliders, "IsVisible"));
        }

        [Fact]
        public void SmartLightingModeFollowsTheLightingMode()
        {
            var helper = Services.Helper.ServiceLocator().GetModule<ISmartLightingCorrectionHelper>();
            var settings = new CorrectionSettings();
            settings["LightingMode"] = "Manual";
            // Switched off, the mode doesn't count.
            Assert.Equal(SmartLightingMode.Undefined, helper.GetSmartLightingMode(settings));

            settings["LightingActive"] = true;
            Assert.Equal(SmartLightingMode.V9, helper.GetSmartLightingMode(settings));
            settings["LightingMode"] = "Legacy";
            Assert.Equal(SmartLightingMode.V7, helper.GetSmartLightingMode(settings));
            settings["LightingMode"] = "V3Medium";
            Assert.Equal(SmartLightingMode.v10, helper.GetSmartLightingMode(settings));
        }

        [Fact]
        public void ProcessingSendsTheEngineOptionsAndNoiseLimitationOnlyForRawImages()
        {
            var settings = new CorrectionSettings();

            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null, ValidatorCompatibility.WhenBatchProcessingItem);

            Assert.Equal(true, settings["LightingV3EnableCurvesV2"]);
            Assert.Equal(true, settings["LightingV3UseSmoothClippingActive"]);
            // No raw image behind the settings: the option is off whatever the application says.
            Assert.Equal(false, settings["LightingV3EnableNoiseLimitation"]);
        }
    }
}
