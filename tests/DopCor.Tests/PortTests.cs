namespace DopCor.Tests
{
    using System;
    using PelveNex.DopCor.Remote;
    using PelveNex.DopCor.Remote.Exceptions;
    using Xunit;

    // The main program's pool takes a port for a new DopCor.exe when DopCorClient finds it free:
    // no host on it, and no server that a client can open.
    public class PortTests
    {
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        [Fact]
        public void A_port_no_DopCor_serves_is_free_for_a_new_one()
        {
            const ushort port = 40971;

            Assert.True(DopCorClient.IsPortAvailable(port));
            if (IsWindows)
            {
                // Nobody listens: the open fails, which the pool reads as a free port.
                Assert.Throws<ConnexionOpenException>(() => new DopCorClient(port));
            }
            else
            {
                // Mono's named pipes have no duplex session channel: the client fails before it
                // connects, whether or not a DopCor listens.
                var error = Assert.Throws<InvalidOperationException>(() => new DopCorClient(port));
                Assert.Contains("IDuplexSessionChannel", error.Message);
            }
        }
    }
}
