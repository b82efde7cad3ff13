using System.Collections.Generic;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.Framing;
using Solvanex.Correction.Framing.Feature;
using Solvanex.Correction.Framing.Validators;
using Solvanex.Correction.Framing.ViewModel;
using Xunit;

namespace Dop.Correction.Framing.Tests
{
    public class FramingTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(FramingCorrection));

        // As MEF makes it from 085's FilmPack 4 and 5 features.
        private static readonly IFramingFeature Feature = new FramingFeature(
            ProductFeatures.Get<IFilmPack4Feature>("FilmPack4Feature"), ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature"));

        // The engine stand-in reads no frame pack, so no frame is offered. (The real collection's
        // FrameViewModel holds a WPF ImageSource, which Mono can't load.)
        private class EmptyFrameCollection : IFrameCollectionViewModel
        {
            public FrameViewModel GetFrameByType(FrameType frameType) => null;
            public bool IsValidType(FrameType frameType) => false;
            public IEnumerator<FrameViewModel> GetEnumerator() { yield break; }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }

        [Fact]
        public void PaletteWritesTheFramingSettingsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = new FramingViewModel(Locator.GetService<IActivationService>(), new SyncDispatcherHelper(), Feature, new EmptyFrameCollection());
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // The slider works in percent of the stored scale factor (0..2).
            Assert.Equal(new[] { 0d, 200d, 25d }, new[] { palette.MinFrameScaleFactor, palette.MaxFrameScaleFactor, palette.DefaultFrameScaleFactor });

            palette.Active = true;
            palette.FrameScaleFactor = 40;
            Assert.Equal(0.4f, settings["FramingScaleFactor"]);
            // "New seed" steps through the frame's variants: 0, 4, 3, 1, then 0 again.
            palette.RotateCommand.Execute(null);
            palette.RotateCommand.Execute(null);
            Assert.Equal(3, settings["FramingSeed"]);
            Assert.Null(palette.Frame);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("FramingScaleFactor"));
            Assert.Equal(25d, palette.FrameScaleFactor, 3);
            Assert.Equal(0, palette.Seed);
            // Without a FilmPack licence the palette is hidden.
            Assert.False(palette.IsVisible);
        }

        [Fact]
        public void UnlicensedFramingIsSwitchedOff()
        {
            Assert.False(Feature.IsActivated);
            var settings = new CorrectionSettings();
            settings["FramingActive"] = true;

            new FramingValidator(Feature).ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);

            Assert.Equal(false, settings["FramingActive"]);
        }
    }
}
