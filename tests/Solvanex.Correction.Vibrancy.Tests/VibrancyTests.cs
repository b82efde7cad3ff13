/*
 * Checks the vibrancy palette view model against a settings store. It checks the intensity range
 * and default, and that a set intensity is written under its settings key and switches the
 * correction on. It also checks that reset removes the key and restores the default while the
 * correction stays active. The view model type and its properties are reached by name through
 * reflection, so a renamed member fails here at run time.
 */
using System;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Vibrancy;
using Xunit;

namespace Solvanex.Correction.Vibrancy.Tests
{
    public class VibrancyTests
    {
        private static readonly Type Part = typeof(IVibrancyCorrection);

        static VibrancyTests()
        {
            PaletteTestHost.Init(Part.Assembly.GetType("Solvanex.Correction.Vibrancy.VibrancyCorrection"));
        }

        /// <summary>
        /// Reads a public property by name through reflection; an unknown name makes GetProperty
        /// return null and this call throw NullReferenceException. Assert.Equal then compares the
        /// boxed result as object, so the property must be a float: a double 0 would not equal 0f.
        /// </summary>
        private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        [Fact]
        public void IntensityReachesTheSettingsAndResetRestoresTheDefault()
        {
            // The view model as the plug-in's GenerateViewModel builds it.
            var palette = (CorrectionPaletteViewModelBase<IVibrancyCorrection>)Activator.CreateInstance(
                Part.Assembly.GetType("Solvanex.Correction.Vibrancy.ViewModel.VibrancyViewModel"), true);
            var settings = new CorrectionSettings();
            palette.InitializeController(PaletteTestHost.NewController(settings));
            Assert.Equal(-100f, Get(palette, "MinIntensity"));
            Assert.Equal(100f, Get(palette, "MaxIntensity"));
            Assert.Equal(0f, Get(palette, "DefaultIntensity"));

            palette.GetType().GetProperty("Intensity").SetValue(palette, 40f);
            Assert.Equal(40f, settings["VibrancyIntensity"]);
            // A value of the correction switches it on.
            Assert.True(palette.Active);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("VibrancyIntensity"));
            Assert.Equal(0f, Get(palette, "Intensity"));
            Assert.True(palette.Active);
        }
    }
}
