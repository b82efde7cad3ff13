using System.ComponentModel.Composition.Hosting;
using System.Net;
using System.Net.NetworkInformation;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
using Xunit;

namespace LandeZa.OpticsPro.DopCommon.Tests
{
    /// <summary>
    /// Whether the machine is connected to the internet, which the Flickr and Facebook uploads ask
    /// after a failure (not connected, or the service unavailable).
    /// </summary>
    public class NetworkConnectionHelperTests
    {
        [Fact]
        public void OnlyAnInterfaceThatIsUpWithADefaultGatewayLeadsToTheInternet()
        {
            // The uploads' helper, as the program's locator finds it.
            var helper = new CompositionContainer(new TypeCatalog(typeof(NetworkConnectionHelper))).GetExportedValue<INetworkConnectionHelper>();
            Assert.IsType<NetworkConnectionHelper>(helper);

            var gateway = new[] { IPAddress.Loopback };
            Assert.True(NetworkConnectionHelper.IsInternetInterface(NetworkInterfaceType.Ethernet, OperationalStatus.Up, gateway));
            Assert.True(NetworkConnectionHelper.IsInternetInterface(NetworkInterfaceType.Wireless80211, OperationalStatus.Up, new[] { IPAddress.Any, IPAddress.IPv6Loopback }));
            Assert.False(NetworkConnectionHelper.IsInternetInterface(NetworkInterfaceType.Ethernet, OperationalStatus.Down, gateway));
            Assert.False(NetworkConnectionHelper.IsInternetInterface(NetworkInterfaceType.Loopback, OperationalStatus.Up, gateway));
            Assert.False(NetworkConnectionHelper.IsInternetInterface(NetworkInterfaceType.Tunnel, OperationalStatus.Up, gateway));
            // A local network without a way out.
            Assert.False(NetworkConnectionHelper.IsInternetInterface(NetworkInterfaceType.Ethernet, OperationalStatus.Up, new[] { IPAddress.Any, IPAddress.IPv6Any }));
        }
    }
}
