/*
 * Checks the highlight recovery correction through its palette view model and through
 * RgbValidator. The palette test writes an exposure bias through a test controller and shows that,
 * with no raw source, the automatic mode can't be chosen. The validator test feeds a mocked item
 * whose metadata reports raw or not, and expects the stored automatic mode to survive only for a
 * raw image.
 */
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Moq;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.HiliteRecovery.Validator;
using Solvanex.Correction.HiliteRecovery.ViewModel;
using Xunit;

namespace Solvanex.Correction.HiliteRecovery.Tests
{
    public class HiliteRecoveryTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(HiliteRecoveryCorrection));

        [Fact]
        public void PaletteWritesTheBiasAndKeepsManualModeOnANonRawImage()
        {
            var settings = new CorrectionSettings();
            var palette = new HiliteRecoveryViewModel();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            // The bias runs from -4 to 4 with 0 as default, the value reset is expected to return
            // to.
            Assert.Equal(new[] { -4f, 4f, 0f }, new[] { palette.MinExposureBias, palette.MaxExposureBias, palette.DefaultExposureBias });

            palette.Active = true;
            palette.ExposureBias = 1.5f;
            Assert.Equal(1.5f, settings["ExposureBias"]);
            // The source is no raw image: the automatic modes are locked out and Manual is shown.
            Assert.False(palette.CanChangeHiliteRecoveryMode);
            // Because CanChangeHiliteRecoveryMode is false, this set has no effect: nothing is
            // written to ExposureAutoMode and Mode reads back None.
            palette.Mode = HiliteRecoveryMode.Strong;
            Assert.False(settings.ContainsKey("ExposureAutoMode"));
            Assert.Equal(HiliteRecoveryMode.None, palette.Mode);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("ExposureBias"));
            Assert.Equal(0f, palette.ExposureBias);
        }

        [Fact]
        public void AutomaticModeOfAnRgbImageFallsBackToManual()
        {
            var settings = new CorrectionSettings();
            settings["ExposureAutoMode"] = "MediumHighlightRecovery";
            // The source is also mocked as an IDopMetadataHolder, so the validator can reach IsRaw
            // through the item's Source and its Metadata.
            var metadata = new Mock<IDOPMetadata>();
            var source = new Mock<IDopSource>();
            source.As<IDopMetadataHolder>().SetupGet(s => s.Metadata).Returns(metadata.Object);
            var item = Mock.Of<IDopItem>(i => i.Source == source.Object);

            // The same mocks serve both runs and only IsRaw is flipped, so the switch to None
            // follows from the raw flag alone.
            metadata.SetupGet(m => m.IsRaw).Returns(true);
            new RgbValidator().ValidateSettings(PaletteTestHost.Service.GetParameters(settings), item);
            Assert.Equal("MediumHighlightRecovery", settings["ExposureAutoMode"]);

            metadata.SetupGet(m => m.IsRaw).Returns(false);
            new RgbValidator().ValidateSettings(PaletteTestHost.Service.GetParameters(settings), item);
            Assert.Equal("None", settings["ExposureAutoMode"]);
        }
    }
}
