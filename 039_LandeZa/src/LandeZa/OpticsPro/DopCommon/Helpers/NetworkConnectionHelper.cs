namespace LandeZa.OpticsPro.DopCommon.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;

    using LandeZa.OpticsPro.Interfaces.Helpers;
    using PelveNex.Logger.Extension;

    /// <summary>
    /// The network connection helper module: the machine counts as connected to the internet when
    /// one of its network interfaces is up, is neither the loopback nor a tunnel, and has a
    /// default gateway (the way out of the local network). Nothing is contacted, so no address is
    /// assumed; the uploads use it after a failure, to tell "not connected" from "service
    /// unavailable".
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NetworkConnectionHelper : INetworkConnectionHelper
    {
        public bool IsConnectedToInternet
        {
            get
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                        IsInternetInterface(n.NetworkInterfaceType, n.OperationalStatus, n.GetIPProperties().GatewayAddresses.Select(g => g.Address)));
                }
                catch (Exception ex)
                {
                    Log.Helper.IO().Warn(ex, "Unable to read the network interfaces");
                    return false;
                }
            }
        }

        /// <summary>
        /// A gateway of 0.0.0.0 or :: is none.
        /// </summary>
        internal static bool IsInternetInterface(NetworkInterfaceType type, OperationalStatus status, IEnumerable<IPAddress> gateways)
        {
            return status == OperationalStatus.Up
                   && type != NetworkInterfaceType.Loopback
                   && type != NetworkInterfaceType.Tunnel
                   && gateways.Any(g => g != null && !g.Equals(IPAddress.Any) && !g.Equals(IPAddress.IPv6Any));
        }
    }
}
