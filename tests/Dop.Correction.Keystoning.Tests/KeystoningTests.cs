/*
 * Tests the keystoning palette on a rotated image and the link from crop to keystoning, writing
 * into CorrectionSettings through the test host. Locator registers the keystoning and crop
 * corrections once. ItemSource hands the controller the settings and an item proxy carrying the
 * given Rotation, and it never raises RotationChanged. The palette type is found by name and built
 * through a non-public constructor, which Activator's second argument allows, so its properties
 * are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Crop;
using Xunit;

namespace Solvanex.Correction.Keystoning.Tests
{
    public class KeystoningTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(
            typeof(KeystoningCorrection), typeof(ICropCorrection).Assembly.GetType("Solvanex.Correction.Crop.CropCorrection"));

        /// <summary>The settings of an image shown turned by the given rotation.</summary>
        private class ItemSource : ICustomizeContextSource
        {
            public ItemSource(ICorrectionSettings settings, ImageRotation rotation)
            {
                SourceSettings = settings;
                // Only Rotation is given to the item proxy.
                AssociatedItem = ItemProxy.Of<IDopItem>(new Dictionary<string, object> { { "Rotation", rotation } });
            }

            /// <summary>
            /// The add and remove accessors are empty, so subscribers are dropped and the rotation
            /// stays fixed for the test.
            /// </summary>
            public event Action RotationChanged { add { } remove { } }
            public IDopItem AssociatedItem { get; }
            public ICorrectionSettings SourceSettings { get; }
        }

        [Fact]
        public void PaletteSlidersFollowTheTurnedImageAndPointsAreStoredAsEightNumbers()
        {
            var settings = new CorrectionSettings();
            var controller = new CorrectionSettingsController(new ItemSource(settings, ImageRotation.Clockwise90),
                Locator.GetService<ICustomizeContextService>(), PaletteTestHost.Service, Locator.GetService<IActivationService>());
            var type = typeof(IKeystoningCorrection).Assembly.GetType("Solvanex.Correction.Keystoning.ViewModel.KeystoningViewModel");
            var palette = (CorrectionPaletteViewModelBase<IKeystoningCorrection>)Activator.CreateInstance(type, true);
            palette.InitializeController(controller);
            // Up/down runs from −125 to 125 and scale from 50 to 200. All four values are read as
            // ints.
            Assert.Equal(new[] { -125, 125, 50, 200 }, Array.ConvertAll(new[] { "MinUpDown", "MaxUpDown", "MinScale", "MaxScale" }, p => (int)type.GetProperty(p).GetValue(palette)));

            // On an image turned a quarter clockwise, the up/down slider moves the image's
            // left/right keystone (its top is now on the right), and the ratio changes sign.
            type.GetProperty("UpDown").SetValue(palette, 20);
            // Traced through the quarter turn: UpDown 20 is stored as LeftRight −20 with UpDown 0,
            // and HVRatio 30 is stored as −30.
            type.GetProperty("HVRatio").SetValue(palette, 30);
            Assert.Equal(new object[] { 0, -20, -30 }, new[] { settings["KeystoningUpDown"], settings["KeystoningLeftRight"], settings["KeystoningHVRatio"] });
            // Read back through the palette, the stored value is turned back into the 20 that was
            // set.
            Assert.Equal(20, type.GetProperty("UpDown").GetValue(palette));

            // The four PointF corners are stored as eight doubles, x then y for each point in
            // order. Rounding to five places absorbs the float-to-double error.
            controller.SetValue<IKeystoningCorrection>(c => c.Points, new QuadPoints { Point1 = new PointF(0.1f, 0.2f), Point2 = new PointF(0.9f, 0.2f), Point3 = new PointF(0.8f, 0.9f), Point4 = new PointF(0.2f, 0.9f) });
            Assert.Equal(new[] { 0.1, 0.2, 0.9, 0.2, 0.8, 0.9, 0.2, 0.9 }, Array.ConvertAll((double[])settings["KeystoningPoints"], x => Math.Round(x, 5)));
        }

        [Fact]
        public void AutomaticCropSwitchesTheKeystoningOn()
        {
            var settings = new CorrectionSettings();
            var parameters = PaletteTestHost.Service.GetParameters(settings);

            // The settings service binds the keystoning's notification on the crop's CropAuto
            // when it starts.
            parameters.GetCorrectionParameter<ICropCorrection>(c => c.CropAuto).SetValue(true);
            Assert.Equal(true, settings["KeystoningActive"]);

            // Set to false by hand so the next step shows what switching CropAuto off does.
            settings["KeystoningActive"] = false;
            parameters.GetCorrectionParameter<ICropCorrection>(c => c.CropAuto).SetValue(false);
            // Turning CropAuto off leaves the keystoning off.
            Assert.Equal(false, settings["KeystoningActive"]);
        }
    }
}
