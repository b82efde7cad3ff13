/*
 * Checks the texture correction through its palette view model, given an empty texture collection,
 * and through TextureValidator. The palette test shows the percent slider stored as a 0..1
 * fraction, a seed written by the generate command and reset restoring the defaults. The validator
 * test expects the switch to be turned off and the opacity kept, given a TextureFeature built from
 * the FilmPack 4 and 5 features that reports itself unactivated.
 */
using System.Collections.Generic;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Texture.Feature;
using Solvanex.Correction.Texture.Validators;
using Solvanex.Correction.Texture.ViewModel;
using Xunit;

namespace Solvanex.Correction.Texture.Tests
{
    public class TextureTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(TextureCorrection));

        // As MEF makes it from 085's FilmPack 4 and 5 features.
        private static readonly ITextureFeature Feature = new TextureFeature(
            ProductFeatures.Get<IFilmPack4Feature>("FilmPack4Feature"), ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature"));

        // The engine stand-in reads no texture pack, so no texture is offered. (The real
        // collection's TextureViewModel holds a WPF ImageSource, which Mono can't load.)
        private class EmptyTextureCollection : ITextureCollectionViewModel
        {
            /// <summary>
            /// Returns null for every type, which the palette shows as a null Texture.
            /// </summary>
            public TextureViewModel GetTextureByType(TextureType textureType) => null;
            /// <summary>
            /// Reports every texture type as invalid.
            /// </summary>
            public bool IsValidType(TextureType textureType) => false;
            /// <summary>
            /// yield break gives an enumerator with no items.
            /// </summary>
            public IEnumerator<TextureViewModel> GetEnumerator() { yield break; }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }

        [Fact]
        public void PaletteWritesTheTextureSettingsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = new TexturePaletteViewModel(Locator.GetService<IActivationService>(), new SyncDispatcherHelper(), Feature, new EmptyTextureCollection());
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // The slider works in percent of the stored 0..1 opacity.
            Assert.Equal(new[] { 0, 100, 50 }, new[] { palette.MinOpacity, palette.MaxOpacity, palette.DefaultOpacity });

            palette.Active = true;
            // 75 percent is stored as 0.75.
            palette.Opacity = 75;
            // The command writes a TexturingSeed key; only its presence is checked, not its value.
            palette.GenerateSeedCommand.Execute(null);
            Assert.Equal(0.75f, settings["TexturingOpacity"]);
            Assert.True(settings.ContainsKey("TexturingSeed"));
            // A texture the pack lacks is not offered.
            Assert.Null(palette.Texture);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("TexturingOpacity"));
            // Reset gives back opacity 50 and, below, seed 0.
            Assert.Equal(50, palette.Opacity);
            Assert.Equal(0, palette.Seed);
            // Without a FilmPack licence the palette is hidden.
            Assert.False(palette.IsVisible);
        }

        [Fact]
        public void UnlicensedTextureIsSwitchedOff()
        {
            Assert.False(Feature.IsActivated);
            var settings = new CorrectionSettings();
            settings["TexturingActive"] = true;
            settings["TexturingOpacity"] = 0.3f;

            // This validator is given the feature itself, whereas the filter and toning validators
            // take a restriction.
            new TextureValidator(Feature).ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);

            Assert.Equal(false, settings["TexturingActive"]);
            Assert.Equal(0.3f, settings["TexturingOpacity"]);
        }
    }
}
