/*
 * Tests the creative vignetting palette and its validator while the vignetting feature reports
 * itself not activated. NewPalette skips the view model's own constructor. It allocates an
 * uninitialised object, runs only the base class's non-public constructor on it and then writes
 * the private feature field. The first test binds that palette to a controller, checks slider
 * ranges and defaults, writes values and resets them. The second test runs the validator directly
 * on parameters built over a settings object.
 */
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.Extensibility;
using PelveNex.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.CreativeVignetting.Feature;
using Solvanex.Correction.CreativeVignetting.Validators;
using Solvanex.Correction.CreativeVignetting.ViewModel;
using Xunit;

namespace Solvanex.Correction.CreativeVignetting.Tests
{
    public class CreativeVignettingTests
    {
        /// <summary>
        /// Static fields initialise in textual order, so Init has already run when Feature below is
        /// built.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(CreativeVignettingCorrection));

        // As MEF makes it from 085's FilmPack 3, 4 and 5 features.
        private static readonly ICreativeVignettingFeature Feature = new CreativeVignettingFeature(
            ProductFeatures.Get<IFilmPack3Feature>("FilmPack3Feature"), ProductFeatures.Get<IFilmPack4Feature>("FilmPack4Feature"),
            ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature"));

        /// <summary>
        /// The palette view model as its plug-in makes it, but without the framing tool's button
        /// view model: the tool is a WPF object that can't be made under Mono.
        /// </summary>
        private static CreativeVignettingViewModel NewPalette()
        {
            // No constructor or field initialiser runs here: every field starts as null or zero
            // until the next two steps fill them.
            var palette = (CreativeVignettingViewModel)FormatterServices.GetUninitializedObject(typeof(CreativeVignettingViewModel));
            // ConstructorInfo.Invoke with a target runs the constructor on that existing object.
            // If the base constructor's parameter types change, GetConstructor returns null and
            // this line throws.
            typeof(CorrectionPaletteRestrictedViewModelBase<ICreativeVignettingCorrection>)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IActivationService), typeof(IDispatcherHelper) }, null)
                .Invoke(palette, new object[] { Locator.GetService<IActivationService>(), new SyncDispatcherHelper() });
            // The view model reads licence state through this private field. GetField returns null
            // if it is renamed.
            typeof(CreativeVignettingViewModel).GetField("feature", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(palette, Feature);
            return palette;
        }

        [Fact]
        public void PaletteWritesTheVignettingSettingsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = NewPalette();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // The corner slider runs from -100 to 100, the others from 0 to 100.
            Assert.Equal(new[] { -100f, 100f, 0f }, new[] { palette.MinCornerAttenuation, palette.MaxCornerAttenuation, palette.DefaultCornerAttenuation });
            Assert.Equal(50f, palette.DefaultRoundness);

            palette.Active = true;
            // The value -30 is inside the corner slider's -100..100 range and is stored as given.
            palette.CornerAttenuation = -30f;
            // The value 150 is above the 0..100 range, and the assertion below shows it leaves no
            // Roundness key in the settings.
            palette.Roundness = 150f;
            Assert.Equal(-30f, settings["ArtisticVignettingCornerAttenuation"]);
            Assert.False(settings.ContainsKey("ArtisticVignettingRoundness"));

            // Reset brings the corner attenuation back to its default of 0.
            palette.ResetCommand.Execute(null);
            Assert.Equal(0f, palette.CornerAttenuation);
            // Without a FilmPack licence the palette and its framing tool are hidden.
            Assert.False(palette.IsVisible);
            Assert.False(palette.IsToolVisible);
        }

        [Fact]
        public void UnlicensedVignettingIsSwitchedOffAndRecentred()
        {
            // Both preconditions matter: the validator's behaviour below depends on the feature
            // not being activated.
            Assert.False(Feature.IsActivated);
            Assert.False(Feature.IsToolActivable);
            var settings = new CorrectionSettings();
            // The parameters wrap this settings object, so each SetValue below writes straight
            // into it.
            var parameters = PaletteTestHost.Service.GetParameters(settings);
            parameters.GetCorrectionParameter<ICreativeVignettingCorrection>(c => c.Active).SetValue(true);
            var center = parameters.GetCorrectionParameter<ICreativeVignettingCorrection>(c => c.Center);
            center.SetValue(new Point(0.2, 0.3));

            // The image argument is null, so the validator works only from the feature and the
            // parameters.
            new CreativeVignettingValidator(Feature).ValidateSettings(parameters, null);

            Assert.Equal(false, settings["ArtisticVignettingActive"]);
            // The validator moves the centre back to the middle of the image, (0.5, 0.5), as well
            // as clearing the active flag.
            Assert.Equal(new Point(0.5, 0.5), center.GetValue());
        }
    }
}
