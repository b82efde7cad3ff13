/*
 * Checks the perspective correction's palette and its feature validator without the palette's WPF
 * tools. The activation service and the two features are built through reflection: a service over
 * a fresh temp folder, a PerspectiveFeature over the ViewPoint features and an OctaPointsFeature
 * over ViewPoint2. NewPalette makes the view model without running its own constructor, runs the
 * base constructor and sets the two feature fields by hand. The first test drives the palette
 * through a controller whose item is turned 270 degrees clockwise; the second checks that the
 * validator switches the correction off in both modes while keeping its values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Perspective.Feature;
using Solvanex.Correction.Perspective.Validator;
using Xunit;

namespace Solvanex.Correction.Perspective.Tests
{
    public class PerspectiveTests
    {
        /// <summary>
        /// The perspective part's assembly, from which its view model and feature types are looked
        /// up by name.
        /// </summary>
        private static readonly Assembly Part = typeof(IPerspectiveCorrection).Assembly;

        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(PerspectiveCorrection));

        /// <summary>
        /// Made through a non-public constructor that takes a folder path; the GUID gives each run
        /// its own temp folder.
        /// </summary>
        private static readonly IActivationService Activation = (IActivationService)Activator.CreateInstance(typeof(ActivationService), BindingFlags.Instance | BindingFlags.NonPublic, null,
            new object[] { Path.Combine(Path.GetTempPath(), "PerspectiveTests-" + Guid.NewGuid().ToString("N")) }, null);

        // As MEF makes them from 085's ViewPoint features, over the refusing licence stand-in.
        private static readonly IViewPoint2Feature ViewPoint2 = ProductFeatures.Get<IViewPoint2Feature>("ViewPoint2Feature");

        /// <summary>
        /// PerspectiveFeature wraps a ViewPointAllFeature over both ViewPoint features, with
        /// ViewPoint2 also passed on its own; the same ViewPoint2 instance goes to
        /// OctaPointsFeature.
        /// </summary>
        private static readonly IPerspectiveFeature PerspectiveFeature = (IPerspectiveFeature)Activator.CreateInstance(
            Part.GetType("Solvanex.Correction.Perspective.Feature.PerspectiveFeature"), BindingFlags.Instance | BindingFlags.NonPublic, null,
            new object[] { new ViewPointAllFeature(Activation, new IViewPointFeature[] { ProductFeatures.Get<IViewPointFeature>("ViewPoint1Feature"), ViewPoint2 }, ViewPoint2) }, null);

        private static readonly IOctaPointsFeature OctaPointsFeature = (IOctaPointsFeature)Activator.CreateInstance(
            Part.GetType("Solvanex.Correction.Perspective.Feature.OctaPointsFeature"), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { ViewPoint2 }, null);

        /// <summary>The settings of an image shown turned by the given rotation.</summary>
        private class ItemSource : ICustomizeContextSource
        {
            /// <summary>
            /// The item is a proxy whose Rotation property returns the given rotation; the first
            /// test shows the sliders' mapping follows it.
            /// </summary>
            public ItemSource(ICorrectionSettings settings, ImageRotation rotation)
            {
                SourceSettings = settings;
                AssociatedItem = ItemProxy.Of<IDopItem>(new Dictionary<string, object> { { "Rotation", rotation } });
            }

            /// <summary>
            /// The accessors are empty: the rotation never changes during a test, so no handler
            /// needs to be kept.
            /// </summary>
            public event Action RotationChanged { add { } remove { } }
            public IDopItem AssociatedItem { get; }
            public ICorrectionSettings SourceSettings { get; }
        }

        /// <summary>
        /// The palette view model as its plug-in makes it, but without the three tools' button
        /// view models: the tools are WPF objects that can't be made under Mono.
        /// </summary>
        private static CorrectionPaletteRestrictedViewModelBase<IPerspectiveCorrection> NewPalette()
        {
            var type = Part.GetType("Solvanex.Correction.Perspective.ViewModel.PerspectiveViewModel");
            // GetUninitializedObject makes the instance without running any constructor, so the
            // view model's own constructor is skipped and every field stays at its default until
            // set below.
            var palette = (CorrectionPaletteRestrictedViewModelBase<IPerspectiveCorrection>)FormatterServices.GetUninitializedObject(type);
            // The base constructor is then invoked on the existing instance, so the activation
            // service and dispatcher helper are set up as usual.
            typeof(CorrectionPaletteRestrictedViewModelBase<IPerspectiveCorrection>)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IActivationService), typeof(IDispatcherHelper) }, null)
                .Invoke(palette, new object[] { Locator.GetService<IActivationService>(), new SyncDispatcherHelper() });
            // The names must match the view model's private fields; for a renamed field GetField
            // returns null and the SetValue call throws.
            type.GetField("perspectiveFeature", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(palette, PerspectiveFeature);
            type.GetField("octaPointsFeature", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(palette, OctaPointsFeature);
            return palette;
        }

        [Fact]
        public void PaletteWritesThePerspectiveOfTheTurnedImageAndResetRestoresTheDefaults()
        {
            var settings = new CorrectionSettings();
            // A CorrectionSettingsController is built here, rather than the host's, so that its
            // item source carries the 270-degree rotation.
            var controller = new CorrectionSettingsController(new ItemSource(settings, ImageRotation.Clockwise270),
                Locator.GetService<ICustomizeContextService>(), PaletteTestHost.Service, Locator.GetService<IActivationService>());
            var palette = NewPalette();
            palette.InitializeController(controller);
            var type = palette.GetType();

            palette.Active = true;
            // Set before the slider write; the assert below expects KeystoningBlendingIntensity to
            // read 75 after it.
            type.GetProperty("IsNaturalIntensity").SetValue(palette, true);
            // On an image turned a quarter counter-clockwise, the up/down slider moves the image's
            // left/right keystone.
            type.GetProperty("UpDown").SetValue(palette, 10);
            // Expected: switch on, blending 75, the UpDown key 0 and the LeftRight key 10, the
            // slider's 10 having gone to the other axis.
            Assert.Equal(new object[] { true, 75, 0, 10 }, new[] { settings["KeystoningActive"], settings["KeystoningBlendingIntensity"], settings["KeystoningUpDown"], settings["KeystoningLeftRight"] });

            // The eight points of the eight-points tool are stored as sixteen numbers.
            var points = MultiPoints.FromPoints(PerspectiveMode.OctaPoints, Enumerable.Range(1, 16).Select(i => i / 20.0).ToArray());
            controller.SetValue<IPerspectiveCorrection>(c => c.Mode, PerspectiveMode.OctaPoints);
            controller.SetValue<IPerspectiveCorrection>(c => c.Points, points);
            // The OctaPoints mode is stored under the name FourLines.
            Assert.Equal("FourLines", settings["KeystoningMode"]);
            Assert.Equal(16, ((double[])settings["KeystoningPoints"]).Length);
            // Reading back rebuilds MultiPoints from the sixteen stored doubles; its first float
            // point compares equal to (0.05, 0.1).
            Assert.Equal(new PointF(0.05f, 0.1f), ((MultiPoints)controller.GetValue<IPerspectiveCorrection>(c => c.Points)).Points.First());

            palette.ResetCommand.Execute(null);
            // Reset brings Intensity back to 100 and UpDown to 0.
            Assert.Equal(new[] { 100, 0 }, new[] { (int)type.GetProperty("Intensity").GetValue(palette), (int)type.GetProperty("UpDown").GetValue(palette) });
            // Without a ViewPoint licence the palette is hidden.
            Assert.False(palette.IsVisible);
        }

        [Fact]
        public void WithoutViewPointLicencesPresetsCanNotSwitchThePerspectiveOn()
        {
            // Both features must report themselves unactivated for the switch-off to be expected.
            Assert.False(PerspectiveFeature.IsActivated);
            Assert.False(OctaPointsFeature.IsActivated);
            var validator = new PerspectiveFeatureValidator(PerspectiveFeature, OctaPointsFeature);

            // Each mode gets fresh settings, so one run can't affect the next.
            foreach (var mode in new[] { "Parallel", "FourLines" })
            {
                var settings = new CorrectionSettings();
                settings["KeystoningActive"] = true;
                settings["KeystoningMode"] = mode;
                settings["KeystoningUpDown"] = 30;
                validator.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), null);
                // Only the switch is turned off; the values stay.
                Assert.Equal(false, settings["KeystoningActive"]);
                Assert.Equal(30, settings["KeystoningUpDown"]);
            }
        }
    }
}
