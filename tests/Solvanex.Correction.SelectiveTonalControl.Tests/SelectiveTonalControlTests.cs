/*
 * Checks that the selective tonal control palette writes to the V3 lighting keys until the
 * lighting correction is set to ManualV2 and switched on, then to the V2 keys, and that reset
 * clears both. The static constructor registers the correction, its validator and the lighting
 * correction before either test. The view model is made by reflection, and its properties are read
 * and written through the Get and Set helpers. The second test expects batch validation to replace
 * a Manual lighting mode with V3Slight when selective tonal control is active.
 */
using System;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Lighting;
using Solvanex.Correction.SelectiveTonalControl;
using Solvanex.Correction.SelectiveTonalControl.Validators;
using Xunit;

namespace Solvanex.Correction.SelectiveTonalControl.Tests
{
    public class SelectiveTonalControlTests
    {
        /// <summary>
        /// The interface type, used to reach the part's assembly and its types by name.
        /// </summary>
        private static readonly Type Part = typeof(ISelectiveTonalControlCorrection);

        /// <summary>
        /// A static constructor runs once before the first test, so the lighting correction is
        /// registered before the palette reads its mode.
        /// </summary>
        static SelectiveTonalControlTests()
        {
            // The part's exports, with the lighting correction (089) whose mode the palette follows.
            PaletteTestHost.Init(
                Part.Assembly.GetType("Solvanex.Correction.SelectiveTonalControl.SelectiveTonalControlCorrection"),
                typeof(SelectiveTonalControlValidator),
                typeof(ILightingCorrection).Assembly.GetType("Solvanex.Correction.Lighting.LightingCorrection"));
        }

        /// <summary>
        /// Reads a property by name through reflection; an unknown name makes GetProperty return
        /// null and the call throw.
        /// </summary>
        private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        private static void Set(object o, string name, object value) => o.GetType().GetProperty(name).SetValue(o, value);

        [Fact]
        public void SlidersFollowTheLightingVersionAndResetRestoresTheDefaults()
        {
            // The view model as the plug-in's GenerateViewModel builds it.
            var palette = (CorrectionPaletteViewModelBase<ISelectiveTonalControlCorrection>)Activator.CreateInstance(
                Part.Assembly.GetType("Solvanex.Correction.SelectiveTonalControl.ViewModel.SelectiveTonalControlPaletteViewModel"), true);
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            palette.InitializeController(controller);

            // Without lighting, the sliders are Smart Lighting's (V3) ones.
            Set(Get(palette, "CurrentSelectiveTonalControlViewModel"), "HighLights", 20f);
            Assert.Equal(20f, settings["LightingV3Highlights"]);
            // Writing a slider has switched the palette on by itself.
            Assert.True(palette.Active);

            // With the previous version's lighting on, they are that version's.
            controller.SetValue<ILightingCorrection>(c => c.LightingMode, LightingMode.ManualV2);
            controller.SetValue<ILightingCorrection>(c => c.Active, true);
            // The current sub view model is read again after the lighting change, since the V2 one
            // differs: its HighLights range starts at -100.
            var v2 = Get(palette, "CurrentSelectiveTonalControlViewModel");
            Assert.Equal(-100f, Get(v2, "MinHighLights"));
            Set(v2, "HighLights", -10f);
            Assert.Equal(-10f, settings["LightingV2HiLightsGain"]);

            // Reset removes both versions' keys and sets the V2 HighLights back to 0, while the
            // palette stays active.
            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("LightingV3Highlights"));
            Assert.False(settings.ContainsKey("LightingV2HiLightsGain"));
            Assert.Equal(0f, Get(v2, "HighLights"));
            Assert.True(palette.Active);
        }

        [Fact]
        public void WithLightingOffProcessingUsesSmartLightingMode()
        {
            var settings = new CorrectionSettings();
            settings["SelectiveTonalControlActive"] = true;
            // No lighting switch is stored; only the mode Manual is.
            settings["LightingMode"] = "Manual";

            // The service's full validation runs with no item, in the batch-processing
            // compatibility.
            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null, ValidatorCompatibility.WhenBatchProcessingItem);

            Assert.Equal("V3Slight", settings["LightingMode"]);
        }
    }
}
