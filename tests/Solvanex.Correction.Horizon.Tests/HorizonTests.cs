using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Xunit;

namespace Solvanex.Correction.Horizon.Tests
{
    /// <summary>
    /// The palette's view model holds the slider's converter, a WPF IValueConverter that Mono
    /// can't load, so the straightening is driven through the settings controller it writes to.
    /// </summary>
    public class HorizonTests
    {
        private static readonly IServiceLocator Locator = PaletteTestHost.Init(typeof(HorizonCorrection));

        [Fact]
        public void StraighteningIsKeptWithinFortyFiveDegreesAndOffWithoutCorrection()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            controller.SetValue<IHorizonCorrection>(c => c.Active, true);
            controller.SetValue<IHorizonCorrection>(c => c.Horizon, 2.5f);
            // A tilt beyond the slider's range is refused and the last angle stays.
            controller.SetValue<IHorizonCorrection>(c => c.Horizon, 60f);

            Assert.Equal(true, settings["KeystoningHorizonActive"]);
            Assert.Equal(2.5f, settings["KeystoningHorizon"]);
            var range = (IAppKitValueRangeValidator)controller.GetValueValidator<IHorizonCorrection>(c => c.Horizon);
            Assert.Equal(new object[] { -45f, 45f, 0f }, new[] { range.MinValue, range.MaxValue, controller.GetDefaultValue<IHorizonCorrection>(c => c.Horizon) });
            // An image without correction has the straightening off.
            Assert.Equal(false, PaletteTestHost.Service.NoCorrectionSettings["KeystoningHorizonActive"]);
        }
    }
}
