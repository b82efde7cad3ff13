/*
 * Checks the volume anamorphosis palette view model: a horizontal range of 0 to 200 with default
 * 100, and a spherical start. It checks that the type and horizontal intensity are written to the
 * settings, with the enum stored as its name. It also checks that reset removes the horizontal key
 * and restores spherical and 100 while the correction stays active.
 */
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.VolumeAnamorphosis.ViewModel;
using Xunit;

namespace Solvanex.Correction.VolumeAnamorphosis.Tests
{
    public class VolumeAnamorphosisTests
    {
        /// <summary>
        /// The static initializer runs the host setup once for the class, before the test builds
        /// its palette.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(
            typeof(IVolumeAnamorphosisCorrection).Assembly.GetType("Solvanex.Correction.VolumeAnamorphosis.VolumeAnamorphosisCorrection"));

        [Fact]
        public void PaletteWritesTheTypeAndStrengthsAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            var palette = new VolumeAnamorphosisPaletteViewModel();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            Assert.Equal(new[] { 0f, 200f, 100f }, new[] { palette.MinHorizontalIntensity, palette.MaxHorizontalIntensity, palette.DefaultHorizontalIntensity });
            Assert.True(palette.IsSpherical);

            palette.Active = true;
            palette.Type = VolumeAnamorphosisType.Cylindrical;
            palette.HorizontalIntensity = 120f;
            Assert.Equal("Cylindrical", settings["AnamorphosisType"]);
            Assert.Equal(120f, settings["AnamorphosisHorizontal"]);
            Assert.True(palette.IsCylindrical);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("AnamorphosisHorizontal"));
            Assert.True(palette.Active);
            Assert.Equal(VolumeAnamorphosisType.Spherical, palette.Type);
            Assert.Equal(100f, palette.HorizontalIntensity);
        }
    }
}
