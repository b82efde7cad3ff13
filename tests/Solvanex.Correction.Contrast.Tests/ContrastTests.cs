/*
 * Tests the contrast palette, which joins a contrast view model and a fine-contrast view model.
 * The static constructor registers the part's exports with PaletteTestHost. The test builds both
 * view models by reflection, wraps them in the palette and binds it to a controller over an empty
 * CorrectionSettings. It then checks that a slider value reaches the settings, that reset removes
 * it and that the fine-contrast half stays off and hidden while its feature is not activated.
 */
using System;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Contrast;
using Solvanex.Correction.Contrast.Feature;
using Solvanex.Correction.Contrast.Validators;
using Xunit;

namespace Solvanex.Correction.Contrast.Tests
{
    public class ContrastTests
    {
        /// <summary>
        /// Only an anchor to the part's assembly: the implementation types are looked up in it by
        /// full name rather than by typeof.
        /// </summary>
        private static readonly Type Part = typeof(ISolvanexContrastCorrection);

        /// <summary>
        /// A static constructor runs once before the class is first used, so the host is registered
        /// before Feature or any locator call in the test.
        /// </summary>
        static ContrastTests()
        {
            // The part's exports as the program finds them, with the FilmPack 5 feature of the
            // activation part (on the refusing licence stand-in).
            PaletteTestHost.Init(
                Part.Assembly.GetType("Solvanex.Correction.Contrast.SolvanexContrastCorrection"),
                Part.Assembly.GetType("Solvanex.Correction.Contrast.FpContrastCorrection"),
                typeof(FpContrastFeature),
                typeof(FpContrastValidator),
                typeof(IFilmPack5Feature).Assembly.GetType("LandeZa.OpticsPro.Activation.Feature.FilmPack5Feature"),
                typeof(LandeZa.OpticsPro.Activation.ActivationService),
                typeof(TestApplicationPaths));
        }

        /// <summary>
        /// GetProperty returns null for an unknown name, so a renamed property surfaces here as a
        /// NullReferenceException rather than a failed assertion.
        /// </summary>
        private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        private static void Set(object o, string name, object value) => o.GetType().GetProperty(name).SetValue(o, value);

        /// <summary>
        /// Resolved from the locator on every read rather than cached in a field.
        /// </summary>
        private static IFpContrastFeature Feature => Services.Helper.ServiceLocator().GetModule<IFpContrastFeature>();

        [Fact]
        public void ContrastReachesTheSettingsResetRestoresTheDefaultAndFineContrastStaysOffUnlicensed()
        {
            // The view models as the plug-in's GenerateViewModel builds them.
            var contrast = Activator.CreateInstance(Part.Assembly.GetType("Solvanex.Correction.Contrast.ViewModel.SolvanexContrastViewModel"), true);
            // Activator picks the constructor whose parameters match these three arguments: the
            // activation service, a synchronous dispatcher and the feature.
            var fineContrast = Activator.CreateInstance(Part.Assembly.GetType("Solvanex.Correction.Contrast.ViewModel.FpContrastViewModel"),
                Services.Helper.ServiceLocator().GetService<IActivationService>(), new SyncDispatcherHelper(), Feature);
            // The cast to the generic base class gives static access to InitializeController,
            // Active and ResetCommand.
            var palette = (CorrectionPaletteViewModelBase<ISolvanexContrastCorrection>)Activator.CreateInstance(
                Part.Assembly.GetType("Solvanex.Correction.Contrast.ViewModel.ContrastViewModel"), contrast, fineContrast);
            var settings = new CorrectionSettings();
            // The controller writes into this settings object, so later assertions can read its
            // keys directly.
            palette.InitializeController(PaletteTestHost.NewController(settings));
            Assert.Equal(-100f, Get(contrast, "MinContrast"));

            palette.Active = true;
            // With the palette active, a value of 30 is stored under ColorModeContrast and also
            // sets ContrastControlGroupActive.
            Set(contrast, "Contrast", 30f);
            Assert.Equal(30f, settings["ColorModeContrast"]);
            Assert.Equal(true, settings["ContrastControlGroupActive"]);
            // The FilmPack half is switched off again at once: its validator runs after each
            // change and the FilmPack licence is refused.
            Assert.False(Feature.IsActivated);
            Assert.Equal(false, settings["ContrastEnhancementActive"]);

            // Reset removes the key rather than storing 0, and the view model then reads back its
            // default of 0 while the palette stays active.
            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("ColorModeContrast"));
            Assert.Equal(0f, Get(contrast, "Contrast"));
            Assert.True(palette.Active);

            // Without the FilmPack licence the fine contrast sliders are hidden.
            Assert.False((bool)Get(fineContrast, "IsVisible"));
        }
    }
}
