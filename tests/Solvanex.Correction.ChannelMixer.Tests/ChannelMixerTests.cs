/*
 * Tests the channel mixer palette and its validator against a host initialised once for the
 * correction type, with a feature built from three product features and not activated. The palette
 * test writes two channels and resets them; the validator test switches an unlicensed mixer off
 * while its channel values stay.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.ChannelMixer.Feature;
using Solvanex.Correction.ChannelMixer.Validators;
using Solvanex.Correction.ChannelMixer.ViewModel;
using Xunit;

namespace Solvanex.Correction.ChannelMixer.Tests
{
    public class ChannelMixerTests
    {
        /// <summary>
        /// Static, so the host is set up on first use of the class and shared by both tests.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(ChannelMixerCorrection));

        // As MEF makes it from 085's FilmPack 3, 4 and 5 features.
        private static readonly IChannelMixerFeature Feature = new ChannelMixerFeature(ProductFeatures.Get<IFilmPack3Feature>("FilmPack3Feature"),
            ProductFeatures.Get<IFilmPack4Feature>("FilmPack4Feature"), ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature"));

        [Fact]
        public void PaletteWritesTheChannelsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = new ChannelMixerViewModel(Locator.GetService<IActivationService>(), new SyncDispatcherHelper(), Feature);
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // Every channel's range and default are read from the correction's attributes.
            Assert.Equal(new[] { -100f, 100f, 0f }, new[] { palette.MinRed, palette.MaxRed, palette.DefaultRed });
            Assert.Equal(new[] { -100f, 100f, 0f }, new[] { palette.MinMagenta, palette.MaxMagenta, palette.DefaultMagenta });

            palette.Active = true;
            palette.Red = 40f;
            palette.Cyan = -25f;
            // With Active on, each channel lands in the settings under its key.
            Assert.Equal(40f, settings["ChannelMixerRed"]);
            Assert.Equal(-25f, settings["ChannelMixerCyan"]);

            palette.ResetCommand.Execute(null);
            // Reset removes the key instead of writing a value, and the palette then reads the
            // default 0.
            Assert.False(settings.ContainsKey("ChannelMixerRed"));
            Assert.Equal(0f, palette.Red);
            // Without a FilmPack licence the palette is hidden.
            Assert.False(palette.IsVisible);
        }

        [Fact]
        public void UnlicensedMixerIsSwitchedOffAndKeepsItsChannels()
        {
            // The feature is unlicensed here, which is what makes the validator act.
            Assert.False(Feature.IsActivated);
            var settings = new CorrectionSettings();
            settings["ChannelMixerActive"] = true;
            settings["ChannelMixerGreen"] = 30f;

            // The validator only rewrites ChannelMixerActive; the green channel keeps 30.
            new ChannelMixerValidator(Feature).ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);

            Assert.Equal(false, settings["ChannelMixerActive"]);
            Assert.Equal(30f, settings["ChannelMixerGreen"]);
        }
    }
}
