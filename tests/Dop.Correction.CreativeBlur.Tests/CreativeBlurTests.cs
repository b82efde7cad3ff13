/*
 * Tests the creative blur palette view model and its validators against a correction settings
 * dictionary through PaletteTestHost. The static Locator registers CreativeBlurCorrection with the
 * test host. The blur and soft focus features are built from ProductFeatures' FilmPack features,
 * and the tests expect them not to be activated. NewPalette builds the view model by reflection.
 * Each test then binds it to a controller over fresh settings and checks the stored keys after it
 * moves sliders, resets, or runs the validators.
 */
using System.Reflection;
using System.Runtime.Serialization;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.Extensibility;
using PelveNex.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.CreativeBlur;
using Solvanex.Correction.CreativeBlur.Feature;
using Solvanex.Correction.CreativeBlur.Validators;
using Solvanex.Correction.CreativeBlur.ViewModel;
using Xunit;

namespace Dop.Correction.CreativeBlur.Tests
{
    public class CreativeBlurTests
    {
        /// <summary>
        /// Static field initializers run in textual order, so the host is set up before the two
        /// feature fields below are built.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(CreativeBlurCorrection));

        // As MEF makes them from 085's FilmPack 4 and 5 features.
        private static readonly ICreativeBlurFeature BlurFeature = new CreativeBlurFeature(
            ProductFeatures.Get<IFilmPack4Feature>("FilmPack4Feature"), ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature"));

        private static readonly ISoftFocusFeature SoftFocusFeature = new SoftFocusFeature(ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature"));

        /// <summary>
        /// The palette view model as its plug-in makes it, but without the blur tool's button view
        /// model: the tool is a WPF object that can't be made under Mono.
        /// </summary>
        private static CreativeBlurPaletteViewModel NewPalette()
        {
            // No constructor of CreativeBlurPaletteViewModel runs here. Everything the tests rely
            // on is set by hand in the following lines.
            var palette = (CreativeBlurPaletteViewModel)FormatterServices.GetUninitializedObject(typeof(CreativeBlurPaletteViewModel));
            // Runs the non-public base constructor on the already allocated object, passing the
            // activation service and a synchronous dispatcher helper. If that exact two-parameter
            // signature changes, GetConstructor returns null and Invoke throws.
            typeof(CorrectionPaletteRestrictedViewModelBase<ICreativeBlurCorrection>)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IActivationService), typeof(IDispatcherHelper) }, null)
                .Invoke(palette, new object[] { Locator.GetService<IActivationService>(), new SyncDispatcherHelper() });
            // The private fields are found by name. If either field is renamed, GetField returns
            // null and SetValue throws.
            typeof(CreativeBlurPaletteViewModel).GetField("creativeBlurFeature", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(palette, BlurFeature);
            typeof(CreativeBlurPaletteViewModel).GetField("softFocusFeature", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(palette, SoftFocusFeature);
            return palette;
        }

        [Fact]
        public void PaletteScalesTheBlurSettingsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = NewPalette();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            Assert.Equal(new[] { 100f, 100f, 0f }, new[] { palette.MaxIntensity, palette.MaxRadius, palette.DefaultDiffusion });

            palette.Active = true;
            // Traced through the rule stated below: intensity 50 is stored as a blur radius of 25,
            // radius 60 as a vignette size of 120, and diffusion 30 as a blend factor of 100 − 30
            // = 70.
            palette.Intensity = 50f;
            palette.Radius = 60f;
            palette.Diffusion = 30f;
            // The sliders show twice the stored blur radius, half the vignette size and 100 minus
            // the blend factor.
            Assert.Equal(new object[] { 25f, 120f, 70f }, new[] { settings["VignettedBlurRadius"], settings["VignettedBlurVignetteSize"], settings["VignettedBlurBlendFactor"] });

            palette.ResetCommand.Execute(null);
            Assert.Equal(new[] { 0f, 50f, 0f }, new[] { palette.Intensity, palette.Radius, palette.Diffusion });
            // Without a FilmPack licence the palette is hidden and soft focus is not offered.
            Assert.False(palette.IsVisible);
            Assert.False(palette.IsSoftFocusAvailable);
        }

        [Fact]
        public void LockedSoftFocusShowsAsVignettingUntilASliderMoves()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            // Soft focus mode and intensity 10 are stored before the palette binds, so the palette
            // reads a state it did not write itself.
            controller.SetValue<ICreativeBlurCorrection>(c => c.Mode, CreativeBlurMode.SoftFocus);
            controller.SetValue<ICreativeBlurCorrection>(c => c.Intensity, 10f);
            var palette = NewPalette();
            palette.InitializeController(controller);

            // Soft focus is not activated here, so the palette shows Vignetting and its default
            // intensity rather than the stored 10.
            Assert.Equal(CreativeBlurMode.Vignetting, palette.Mode);
            Assert.Equal(palette.DefaultIntensity, palette.Intensity);

            // Moving any slider writes the displayed Vignetting mode back to the settings together
            // with the new value.
            palette.Roundness = 70f;
            Assert.Equal("Vignetting", settings["VignettedBlurMode"]);
            Assert.Equal(70f, settings["VignettedBlurRoundness"]);
        }

        [Fact]
        public void UnlicensedBlurIsSwitchedOffAndSoftFocusDropsTheVignetteSize()
        {
            // Precondition for the rest of the test: the blur feature is off.
            Assert.False(BlurFeature.IsActivated);
            var settings = new CorrectionSettings();
            var parameters = PaletteTestHost.Service.GetParameters(settings);
            parameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Active).SetValue(true);
            parameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Mode).SetValue(CreativeBlurMode.SoftFocus);
            parameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Radius).SetValue(120f);

            // Both validators act on the same parameters, and the assertions check their combined
            // result: the correction is switched off and the vignette size is 0.
            new CreativeBlurValidator(BlurFeature, SoftFocusFeature).ValidateSettings(parameters, null);
            new SoftFocusValidator().ValidateSettings(parameters, null);

            // The settings hold a boxed bool, so the assertion compares it as an object.
            Assert.Equal(false, settings["VignettedBlurActive"]);
            Assert.Equal(0f, settings["VignettedBlurVignetteSize"]);
        }
    }
}
