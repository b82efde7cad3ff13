using System;
using Microsoft.Win32;
using PelveNex.Logger.Extension;
using PelveNex.SystemInfos.Interfaces;

namespace PelveNex.SystemInfos.Collectors
{
    /// <summary>
    /// Reads the installed .NET Framework 4.x version from its setup key; callers share the one
    /// instance through SingletonProviderBase.
    /// </summary>
    public sealed class DotNetFrameworkCollector : SingletonProviderBase<DotNetFrameworkCollector, IDotNetFrameworkCollector>, IDotNetFrameworkCollector
    {
        private const string SetupKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";

        // Lowest "Release" value of each 4.5+ version, newest first.
        private static readonly Tuple<int, string>[] Releases =
        {
            Tuple.Create(528040, "4.8"),
            Tuple.Create(461808, "4.7.2"),
            Tuple.Create(461308, "4.7.1"),
            Tuple.Create(460798, "4.7"),
            Tuple.Create(394802, "4.6.2"),
            Tuple.Create(394254, "4.6.1"),
            Tuple.Create(393295, "4.6"),
            Tuple.Create(379893, "4.5.2"),
            Tuple.Create(378675, "4.5.1"),
            Tuple.Create(378389, "4.5"),
        };

        private readonly Lazy<string> version = new Lazy<string>(ReadVersion);

        /// <summary>
        /// The framework version, e.g. "4.8"; without the setup key (before 4.5, or a runtime that
        /// has no registry) it is the running CLR version.
        /// </summary>
        public string Version
        {
            get { return version.Value; }
        }

        private static string ReadVersion()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(SetupKey))
                {
                    object release = key != null ? key.GetValue("Release") : null;
                    if (release is int)
                    {
                        foreach (var entry in Releases)
                        {
                            if ((int)release >= entry.Item1)
                                return entry.Item2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("DotNetFrameworkCollector exception : {0}", ex.Message);
            }

            return Environment.Version.ToString();
        }
    }
}
