/*
 * Checks the tone curve palette by reflection. Master curve points given in 0..255 are stored as
 * 0..1 pairs, the gamma slider writes to the shown channel's key, and reset restores a two-point
 * identity. Channel turns a name into the view model's nested ChannelType enum, and GetPoints
 * calls the view model's method for that channel. The static constructor registers the correction
 * once before the test.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.ToneCurve;
using Xunit;

namespace Solvanex.Correction.ToneCurve.Tests
{
    public class ToneCurveTests
    {
        private static readonly Type Part = typeof(IToneCurveCorrection);

        private static readonly Type ViewModelType = Part.Assembly.GetType("Solvanex.Correction.ToneCurve.ViewModel.ToneCurveViewModel");

        static ToneCurveTests()
        {
            PaletteTestHost.Init(Part.Assembly.GetType("Solvanex.Correction.ToneCurve.ToneCurveCorrection"));
        }

        /// <summary>
        /// Enum.Parse throws if the name isn't a member of ChannelType.
        /// </summary>
        private static object Channel(string name) => Enum.Parse(ViewModelType.GetNestedType("ChannelType"), name);

        private static List<Point> GetPoints(object palette, string channel) =>
            (List<Point>)ViewModelType.GetMethod("GetPoints").Invoke(palette, new[] { Channel(channel) });

        [Fact]
        public void CurvesAndGammaReachTheSettingsAndResetRestoresTheIdentity()
        {
            // The view model as the plug-in's GenerateViewModel builds it.
            var palette = (CorrectionPaletteViewModelBase<IToneCurveCorrection>)Activator.CreateInstance(ViewModelType, true);
            var settings = new CorrectionSettings();
            palette.InitializeController(PaletteTestHost.NewController(settings));

            // The palette's editor hands the master curve's points over on mouse up.
            var curve = new List<Point> { new Point(0, 0), new Point(51, 102), new Point(255, 255) };
            // SetPoints takes the 0..255 list: 51/255 = 0.2 and 102/255 = 0.4, so (51, 102) is
            // stored as 0.2, 0.4.
            ViewModelType.GetMethod("SetPoints").Invoke(palette, new object[] { Channel("Master"), curve });
            // The engine's form: x, y pairs from 0 to 1.
            Assert.Equal(new[] { 0.0, 0.0, 0.2, 0.4, 1.0, 1.0 }, (double[])settings["ToneCurveMasterPoints"]);
            // Reading back turns the pairs into the same points again, e.g. 0.2 and 0.4 times 255
            // give (51, 102).
            Assert.Equal(curve, GetPoints(palette, "Master"));
            // Setting the points has switched the palette on.
            Assert.True(palette.Active);

            // The gamma slider acts on the channel shown.
            ViewModelType.GetProperty("CurrentChannel").SetValue(palette, Channel("Red"));
            // The channel was changed first, so this gamma goes to ToneCurveRedGamma.
            ViewModelType.GetProperty("Gamma").SetValue(palette, 1.5f);
            Assert.Equal(1.5f, settings["ToneCurveRedGamma"]);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("ToneCurveMasterPoints"));
            Assert.Equal(new List<Point> { new Point(0, 0), new Point(255, 255) }, GetPoints(palette, "Master"));
            // After reset the gamma reads 1, the identity.
            Assert.Equal(1f, ViewModelType.GetProperty("Gamma").GetValue(palette));
            Assert.True(palette.Active);

            // A stored empty curve is the identity curve too.
            settings["ToneCurveBluePoints"] = new double[0];
            // The empty array was written straight into the settings, bypassing the palette;
            // reading Blue back still gives the two end points.
            Assert.Equal(new List<Point> { new Point(0, 0), new Point(255, 255) }, GetPoints(palette, "Blue"));
        }
    }
}
