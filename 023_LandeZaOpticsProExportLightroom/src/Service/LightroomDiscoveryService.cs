/*
 * Finds the installed Lightroom versions by running a helper executable from the export plug-ins
 * folder and parsing its standard output. InitService starts the work on a background task, and
 * DiscoveredLightroomVersions blocks readers until that task sets the reset event or the timeout
 * passes. The task first replaces the list with an empty one and sets the event once it finishes,
 * so readers receive either the parsed applications or an empty sequence.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using LandeZa.OpticsPro.DopCommon;
    using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
    using LandeZa.OpticsPro.Export.Lightroom.Utils;
    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility;
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    /// <summary>
    ///     The lightroom discovery service.
    /// </summary>
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class LightroomDiscoveryService : ILightroomDiscoveryService
    {
        /// <summary>
        /// Wait timeout in milliseconds, so a reader waits at most 30 seconds for discovery to
        /// finish.
        /// </summary>
        private const int LigthroomDiscoveryTimeout = 30000;

        private readonly string lightroomProgramsDirectory;

        /// <summary>
        /// Starts unsignalled and is set once, when discovery ends; after that every wait returns
        /// at once.
        /// </summary>
        private readonly ManualResetEventSlim discoveredLightroomVersionsEvent = new ManualResetEventSlim(false);

        private IEnumerable<IApplication> discoveredLightroomVersions;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LightroomDiscoveryService" /> class.
        /// </summary>
        /// <param name="applicationPaths">The application paths.</param>
        [ImportingConstructor]
        public LightroomDiscoveryService(IApplicationPaths applicationPaths)
        {
            if (applicationPaths == null)
            {
                throw new ArgumentNullException("applicationPaths");
            }

            // The path is relative to the executable path and normalized by GetFullPath; the
            // versions helper is looked for in this folder.
            this.lightroomProgramsDirectory = Path.GetFullPath(Path.Combine(applicationPaths.ExecutablePath, "Plug-ins/Export"));
        }

        /// <summary>
        ///     Gets the discovered lightroom versions.
        /// </summary>
        /// <value>The list of lightroom versions installed on the computer.</value>
        public IEnumerable<IApplication> DiscoveredLightroomVersions
        {
            get
            {
                // If InitService was never called or discovery hangs, the caller blocks for the
                // full 30 seconds, an error is logged and an empty sequence is returned; nothing
                // is cached, so each later read waits again.
                if (this.discoveredLightroomVersionsEvent.Wait(LigthroomDiscoveryTimeout))
                    return this.discoveredLightroomVersions;

                Log.Helper.Lightroom().Error("Unable to retrieve list of installed Lightrooms");
                return Enumerable.Empty<IApplication>();
            }
        }

        /// <summary>
        ///     Inits the service.
        /// </summary>
        public void InitService()
        {
            // Returns at once; the result is published only through the event that is set at the
            // end of CreateDiscoveredLightroomVersions.
            Task.Factory.StartNew(this.CreateDiscoveredLightroomVersions);
        }

        /// <summary>
        ///     Determines whether this instance [can close service] .
        /// </summary>
        /// <returns><c>true</c> if this instance [can close service] using the specified test; otherwise, <c>false</c>.</returns>
        public bool CanCloseService()
        {
            return true;
        }

        /// <summary>
        ///     Closes the service.
        /// </summary>
        public void CloseService()
        {
        }

        /// <summary>
        /// Returns the helper's whole standard output only when the process starts and exits with
        /// code 0; a failed start or a nonzero exit gives null, which the caller treats as no
        /// versions. Because it is protected internal and virtual, it can be overridden to supply
        /// the text without running a process.
        /// </summary>
        protected internal virtual string DiscoverLightroomVersions()
        {
            var process = new Process { StartInfo = this.CreateStartInfo() };
            Log.Helper.Lightroom().Debug("Start {0} to retrieve installed Lightroom versions", process.StartInfo.FileName);
            if (process.Start())
            {
                process.WaitForExit();
                Log.Helper.Lightroom().Debug("Return code: {0}", process.ExitCode);
                if (process.ExitCode == 0)
                {
                    string lightroomInstallationInfos = process.StandardOutput.ReadToEnd();
                    Log.Helper.Lightroom().Debug("Installed Lightroom versions: {0}", lightroomInstallationInfos);
                    return lightroomInstallationInfos;
                }
            }
            else
            {
                Log.Helper.Lightroom().Error("Unable to start {0}", process.StartInfo.FileName);
            }
            return null;
        }

        private void CreateDiscoveredLightroomVersions()
        {
            // Set before parsing so that a thrown exception or a null output still leaves an empty
            // list rather than null.
            this.discoveredLightroomVersions = Enumerable.Empty<IApplication>();
            try
            {
                string installedLightrooms = this.DiscoverLightroomVersions();
                if (installedLightrooms != null)
                {
                    // Expects lines like 6.0: "Name", "C:\path.exe". The version has one to four
                    // numeric parts, a single part being read as major.0; lines that do not match
                    // are skipped.
                    var regex = new Regex(@"(?<version>[\d]+(\.[\d]+){0,3}): \""(?<displayname>[^\""]+)\"", \""(?<filepath>[^\""]+)\""");
                    // ToArray runs the regex and the parsing once here, so later reads of the
                    // published list do no further work; a version number that Version.Parse
                    // rejects as out of range throws here and leaves the empty list in place.
                    this.discoveredLightroomVersions = regex.Matches(installedLightrooms).Cast<Match>()
                                                            .Select(x => x.Groups)
                                                            .Select(
                                                                x => this.CreateApplication(x["version"].Value, x["displayname"].Value, x["filepath"].Value))
                                                            .ToArray();
                }
            }
            catch (Exception error)
            {
                Log.Helper.Lightroom().Error(error, "Cannot discover installed Lightrooms.");
            }

            // Kept outside the try so that waiting readers are released even after a caught
            // failure.
            this.discoveredLightroomVersionsEvent.Set();
        }

        private IApplication CreateApplication(string version, string displayname, string filepath)
        {
            // Version.Parse needs at least two components, so a version without a dot gets ".0"
            // appended: "6" becomes 6.0, while "5.7.1" passes through unchanged.
            return new Application(filepath, displayname, Version.Parse(version.IndexOf('.') < 0 ? version + ".0" : version));
        }

        private ProcessStartInfo CreateStartInfo()
        {
            // Redirecting standard output requires UseShellExecute to be false; the output is
            // decoded as UTF-8 and no console window is shown.
            return new ProcessStartInfo
                       {
                           FileName = Path.Combine(this.lightroomProgramsDirectory, "lightroom-versions.exe"), 
                           UseShellExecute = false, 
                           RedirectStandardOutput = true, 
                           StandardOutputEncoding = Encoding.UTF8,
                           CreateNoWindow = true
                       };
        }
    }
}
