/*
 * Tests the edge defects palette and validator while the feature built from the IFilmPack4Feature
 * and IFilmPack5Feature product features is not activated. The palette is built directly from the
 * activation service, a synchronous dispatcher, that feature and a defect collection that offers
 * no types. The first test checks that the intensity percentage becomes a 0..1 opacity, that the
 * position is stored as its enum name and that reset restores 50 and Random. The second test
 * checks that the validator clears an active flag.
 */
using System.Collections.Generic;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.EdgeDefects.Feature;
using Solvanex.Correction.EdgeDefects.Validators;
using Solvanex.Correction.EdgeDefects.ViewModel;
using Xunit;

namespace Solvanex.Correction.EdgeDefects.Tests
{
    public class EdgeDefectsTests
    {
        /// <summary>
        /// Init registers the correction, and the activation service the palette needs comes from
        /// this locator.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(EdgeDefectsCorrection));

        // As MEF makes it from 085's FilmPack 4 and 5 features.
        private static readonly IEdgeDefectsFeature Feature = new EdgeDefectsFeature(
            ProductFeatures.Get<IFilmPack4Feature>("FilmPack4Feature"), ProductFeatures.Get<IFilmPack5Feature>("FilmPack5Feature"));

        // The engine stand-in reads no edge texture pack, so no defect is offered. (The real
        // collection's EdgeDefectViewModel holds a WPF ImageSource, which Mono can't load.)
        private class EmptyEdgeDefectsCollection : IEdgeDefectsCollectionViewModel
        {
            /// <summary>
            /// Every lookup returns null and every type is rejected, so the palette's EdgeDefect
            /// stays null.
            /// </summary>
            public EdgeDefectViewModel GetEdgeDefectByType(EdgeDefectType edgeDefectType) => null;
            public bool IsValidType(EdgeDefectType edgeDefectType) => false;
            /// <summary>
            /// The iterator yields nothing, so enumeration is empty.
            /// </summary>
            public IEnumerator<EdgeDefectViewModel> GetEnumerator() { yield break; }
            /// <summary>
            /// The non-generic enumerator forwards to the generic one.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }

        [Fact]
        public void PaletteWritesTheEdgeDefectSettingsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = new EdgeDefectsViewModel(Locator.GetService<IActivationService>(), new SyncDispatcherHelper(), Feature, new EmptyEdgeDefectsCollection());
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // The slider works in percent of the stored 0..1 intensity.
            Assert.Equal(new[] { 0, 100, 50 }, new[] { palette.MinIntensity, palette.MaxIntensity, palette.DefaultIntensity });
            Assert.Equal(EdgeDefectsPosition.Random, palette.Position);

            palette.Active = true;
            // 35 percent is stored as the opacity 0.35.
            palette.Intensity = 35;
            // The position is stored as the enum's name, "Top", not as its number.
            palette.Position = EdgeDefectsPosition.Top;
            Assert.Equal(0.35f, settings["EdgeTexturingOpacity"]);
            Assert.Equal("Top", settings["EdgeTexturingPosition"]);
            Assert.Null(palette.EdgeDefect);

            // Reset restores an intensity of 50 and the Random position.
            palette.ResetCommand.Execute(null);
            Assert.Equal(50, palette.Intensity);
            Assert.Equal(EdgeDefectsPosition.Random, palette.Position);
            // Without a FilmPack Ultimate licence the palette is hidden.
            Assert.False(palette.IsVisible);
        }

        [Fact]
        public void UnlicensedEdgeDefectsAreSwitchedOff()
        {
            Assert.False(Feature.IsActivated);
            var settings = new CorrectionSettings();
            settings["EdgeTexturingActive"] = true;

            // The image argument is null, so the result depends only on the feature's state and
            // the stored flag.
            new EdgeDefectsValidator(Feature).ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);

            Assert.Equal(false, settings["EdgeTexturingActive"]);
        }
    }
}
