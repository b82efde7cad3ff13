/*
 * Tests the dust brush palette and its brush preferences. In the first test, targets set through
 * the controller are stored under DustTargets as an array of dictionaries. Each dictionary holds a
 * brush Size and a flat Points array, and the targets read back equal to the originals. The second
 * test builds the preferences controller by reflection and wraps it in DustPreferencesViewModel.
 * It checks that PathDiameter is clamped to 1..100 and that ShowPaths follows the controller's
 * temporary flag, with one change notification per event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Dust.Interfaces;
using Solvanex.Correction.Dust.ViewModel;
using Xunit;

namespace Solvanex.Correction.Dust.Tests
{
    public class DustTests
    {
        /// <summary>
        /// The implementation type is looked up by full name in the interface's assembly.
        /// </summary>
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(IDustCorrection).Assembly.GetType("Solvanex.Correction.Dust.DustCorrection"));

        [Fact]
        public void BrushedDustPathsAreStoredWithTheirBrushSizeAndResetDropsThem()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            // The palette view model without the tool's button view model: the tool is a WPF
            // object that can't be made under Mono.
            var palette = PaletteTestHost.NewToolPalette<CorrectionPaletteViewModelBase<IDustCorrection>>(
                typeof(IDustCorrection).Assembly.GetType("Solvanex.Correction.Dust.ViewModel.DustViewModel"));
            palette.InitializeController(controller);
            palette.Active = true;

            // A stroke of the brush (15 pixels) over two points; a click that drew nothing is dropped.
            var stroke = new DustTarget(new[] { new Point(0.25, 0.5), new Point(0.3, 0.5) }, 15);
            // The second target has only a size and no points. Single() on the next line throws
            // unless exactly one target was stored.
            controller.SetValue<IDustCorrection>(c => c.Targets, new List<DustTarget> { stroke, new DustTarget(15) });
            var stored = (IDictionary<string, object>)((object[])settings["DustTargets"]).Single();
            Assert.Equal(15, stored["Size"]);
            // Points are flattened as x, y pairs: (0.25, 0.5) and (0.3, 0.5) become [0.25, 0.5,
            // 0.3, 0.5].
            Assert.Equal(new[] { 0.25, 0.5, 0.3, 0.5 }, (double[])stored["Points"]);
            // Assert.Equal compares with DustTarget's Equals, so the target read back must match
            // the stroke's points and size.
            Assert.Equal(stroke, ((List<DustTarget>)controller.GetValue<IDustCorrection>(c => c.Targets)).Single());
            Assert.Equal(true, settings["DustActive"]);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("DustTargets"));
        }

        [Fact]
        public void BrushSizeStaysBetweenOneAndAHundredAndPathsShowWhileCtrlIsHeld()
        {
            // true allows a non-public parameterless constructor.
            var controller = (IDustPreferencesController)Activator.CreateInstance(typeof(IDustCorrection).Assembly.GetType("Solvanex.Correction.Dust.PreviewTools.DustPreferencesController"), true);
            var preferences = new DustPreferencesViewModel(controller);
            var changes = new List<string>();
            // Records each notification name in the order it is raised.
            preferences.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            // 120 is clamped down to 100, and 0 is clamped up to 1 below.
            preferences.PathDiameter = 120;
            Assert.Equal(100, preferences.PathDiameter);
            preferences.PathDiameter = 0;
            Assert.Equal(1, preferences.PathDiameter);

            preferences.ShowPaths = false;
            // The flag is set on the controller, not on the view model, yet the view model then
            // reports true and raises its own ShowPaths notification.
            controller.TemporarilyShowPaths = true;
            Assert.True(preferences.ShowPaths);
            // Two notifications come from the diameter writes, one from setting ShowPaths and one
            // from the controller's flag change.
            Assert.Equal(new[] { "PathDiameter", "PathDiameter", "ShowPaths", "ShowPaths" }, changes);
        }
    }
}
