/*
 * Runs the catalogue updater and the module downloader end to end against a temporary folder and a
 * local HTTP server. The constructor creates the folder, points Catalogue.Root at it, collects
 * Profiles log messages, and starts an HttpListener on a free loopback port. That listener's Serve
 * loop answers from served and records each requested path. Each test fills served and the folder,
 * starts the modules through StartProgram, and waits for the event of the module under test.
 * Dispose undoes the static hooks, stops the server, clears SQLite's connection pools and deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using Solvanex.Analytics.Interfaces;
using Xunit;

namespace Solvanex.CafManagement.Tests
{
    /// <summary>The program's folders, in a temporary root that each test sets.</summary>
    public class Catalogue : IProfilesConfig
    {
        /// <summary>
        /// Static, so instances the locator creates see the folder the test constructor sets; each
        /// property reads it on every call.
        /// </summary>
        public static string Root;

        public string CafRootDirectory { get { return Root; } }
        public string CafDbFilePath { get { return Path.Combine(Root, "CAFList110.db"); } }
        public string CafFilesDirectory { get { return Path.Combine(Root, "Modules"); } }
    }

    /// <summary>
    /// Stands for the program's CheckForUpdates web-service client (062): answers every product
    /// with a newer version at DownloadUrl.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UpdateWebService : ICheckForUpdates
    {
        /// <summary>
        /// Set by the test after the program starts and returned from every FindUpdate.
        /// </summary>
        public string DownloadUrl;
        public readonly List<string> Requests = new List<string>();

        public CheckForUpdateResult FindUpdate(string product, string version, out string newVersion, out string downloadUrl)
        {
            Requests.Add(product + " " + version);
            newVersion = "1.1.0.0";
            downloadUrl = DownloadUrl;
            return CheckForUpdateResult.NoError;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RecordingAnalytics : IAnalyticsService
    {
        /// <summary>
        /// Only TrackValues records, under a lock; the other members do nothing, so Events holds
        /// exactly the value sets sent.
        /// </summary>
        public readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public void TrackValues(string key, IDictionary<string, object> values)
        {
            lock (Events) { Events.Add(new KeyValuePair<string, IDictionary<string, object>>(key, values)); }
        }

        public void TrackEvent(string key) { }
        public void TrackValue(string key, object value) { }
        public void TrackException(Exception exception) { }
        public IAnalyticsStopWatch TrackDuration(string key) { return null; }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>
    /// Both tests start the program's modules through the shared service locator, so they run
    /// one after the other (one class). With the stand-in engine the catalogue's modules are the
    /// .caf files beside the database, and its version is its Info table's.
    /// </summary>
    public class CafManagementTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class per test, so each test gets its own root.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "caf-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> profilesLog = new List<string>();
        private readonly HttpListener server = new HttpListener();
        /// <summary>
        /// Response bodies keyed by the request's absolute path; any other path gets 404.
        /// </summary>
        private readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
        private readonly List<string> requested = new List<string>();
        private readonly Uri serverUri;

        public CafManagementTests()
        {
            Directory.CreateDirectory(root);
            Catalogue.Root = root;
            LoggerManager.LogAdded += OnLogAdded;

            // Port 0 lets the system pick a free port, which is read back and released for the
            // HttpListener to claim.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            serverUri = new Uri(string.Format("http://127.0.0.1:{0}/", port));
            server.Prefixes.Add(serverUri.ToString());
            server.Start();
            // Serve runs on a pool thread, blocking in GetContext until Close ends it.
            Task.Run(() => Serve());
        }

        public void Dispose()
        {
            // The locator and the logger event are static, so they are released here, or the next
            // test would meet this one's modules and handler.
            ServiceLocatorInitializer.UnInitialize();
            LoggerManager.LogAdded -= OnLogAdded;
            server.Close();
            // Pooled connections can keep the database file open, which would make the folder
            // deletion fail.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(root, true);
        }

        [Fact]
        public void CafListUpdaterDownloadsTheNewerListAndReplacesTheCurrentOne()
        {
            var database = Path.Combine(root, "CAFList110.db");
            WriteCatalogue(database, "1.0.0.0");
            var newer = Path.Combine(root, "newer.db");
            WriteCatalogue(newer, "1.1.0.0");
            served["/lists/CAFList110.db"] = File.ReadAllBytes(newer);
            File.Delete(newer);

            var locator = StartProgram();
            // The shared registration makes this cast instance the one the updater queries.
            var webService = (UpdateWebService)locator.GetModule<ICheckForUpdates>();
            // Resolves to the server root plus lists/CAFList110.db, matching the served key.
            webService.DownloadUrl = new Uri(serverUri, "lists/CAFList110.db").ToString();

            var updater = locator.GetModule<ICafListUpdater>();
            var results = new List<bool>();
            var updated = new ManualResetEventSlim();
            updater.Updated += isUpdated => { results.Add(isUpdated); updated.Set(); };
            updater.UpdateAsync();

            // Wait returns false after 20000 ms, so the test fails instead of hanging.
            Assert.True(updated.Wait(20000));
            // The updater asks with the current list's version.
            Assert.Equal(new[] { "CAFList110 1.0.0.0" }, webService.Requests);
            Assert.Equal(new[] { "/lists/CAFList110.db" }, requested);
            // The download passes the integrity check, its version reads, so it replaces the list.
            lock (profilesLog)
            {
                Assert.DoesNotContain(profilesLog, x => x.Contains("integrity check failed") || x.Contains("Error while Updating CafList.db"));
            }
            Assert.Equal(new[] { true }, results);
            // The manager reports the downloaded list's version, and the file on disk holds
            // exactly the served bytes.
            Assert.Equal(new Version(1, 1, 0, 0), locator.GetModule<IProfilesManager>().ProfilesListVersion);
            Assert.Equal(served["/lists/CAFList110.db"], File.ReadAllBytes(database));
            // No copy with an .old suffix remains after the replacement.
            Assert.False(File.Exists(database + ".old"));
        }

        [Fact]
        public void CafsDownloaderInstallsTheModulesServedByThePreprodServerAndReportsTheFailedOnes()
        {
            File.WriteAllText(Path.Combine(root, "CAFList110.db"), "catalogue");
            // Both modules are listed, but only 10234's file is served; the request for 20567 gets
            // 404.
            File.WriteAllText(Path.Combine(root, "10234_AB12.caf"), "listed");
            File.WriteAllText(Path.Combine(root, "20567_CD34.caf"), "listed");
            served["/Modules/10234_AB12.caf"] = Encoding.ASCII.GetBytes("module 10234 revision 2");

            var settings = Properties.Settings.Default;
            // Settings.Default is process-wide, so the finally block clears this value for later
            // tests.
            settings["PreprodServer"] = serverUri.ToString();
            try
            {
                var locator = StartProgram();
                var availableCafs = locator.GetModule<IProfilesDownloader>().AvailableCafs.ToArray();
                // Sorted because the listing order is not part of the expectation.
                Assert.Equal(new[] { "10234", "20567" }, availableCafs.Select(x => x.CafId).OrderBy(x => x));

                // As the module installer's download page does.
                var downloader = locator.GetModule<ICafsDownloaderFactory>().Create(availableCafs, CafInstallOrigin.SoftwareDownloads);
                var installed = new List<ICafInfos>();
                var errors = new List<string>();
                var completed = new ManualResetEventSlim();
                // One call delivers the installed modules and the error messages, then releases
                // the wait.
                downloader.Completed += (sender, cafs, messages) =>
                {
                    installed.AddRange(cafs);
                    errors.AddRange(messages);
                    completed.Set();
                };
                downloader.DownloadAsync();

                Assert.True(completed.Wait(20000));
                Assert.Equal(new[] { "10234" }, installed.Select(x => x.CafId));
                Assert.Single(errors);
                Assert.Contains("404", errors[0]);
                // The installed copy holds the served text, and the manager resolves the profile
                // named by the file's base name to that path.
                var module = Path.Combine(root, "Modules", "10234_AB12.caf");
                Assert.Equal("module 10234 revision 2", File.ReadAllText(module));
                Assert.Equal(module, locator.GetModule<IProfilesManager>().GetProfile("10234_AB12").FilePath);

                // Single: one value set was tracked, for the one install, carrying the id and the
                // origin passed to Create.
                var analytics = ((RecordingAnalytics)locator.GetModule<IAnalyticsService>()).Events.Single();
                Assert.Equal("New module installed", analytics.Key);
                Assert.Equal("10234", analytics.Value["CAF ID"]);
                Assert.Equal("Software downloads", analytics.Value["Method"]);
            }
            finally
            {
                settings["PreprodServer"] = string.Empty;
            }
        }

        /// <summary>
        /// The program's modules as its start registers them: this part, the profiles part, the
        /// task helper, and the modules of other parts that the test stands for.
        /// </summary>
        private static IServiceLocator StartProgram()
        {
            // Checking each RegisterAssembly result stops the test here, rather than later as a
            // missing module.
            Assert.True(ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICafListUpdater).Assembly));
            Assert.True(ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ProfilesManager).Assembly));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(TaskFactoryHelper));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(Catalogue));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(UpdateWebService));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(RecordingAnalytics));
            // Initialize follows every registration; the locator returned is the one the tests
            // query.
            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
        }

        private static void WriteCatalogue(string path, string version)
        {
            // Quotes around the path keep spaces in the temporary folder from splitting it.
            using (var connection = new SQLiteConnection(string.Format("data source=\"{0}\"", path)))
            {
                connection.Open();
                // Creates a one-row Info table whose version is bound as a parameter.
                using (var command = new SQLiteCommand("create table Info (Version text); insert into Info values (@version);", connection))
                {
                    command.Parameters.AddWithValue("@version", version);
                    command.ExecuteNonQuery();
                }
            }
        }

        private void OnLogAdded(string loggerName, LogLevel level, string message)
        {
            // Only Profiles messages are kept, under the same lock the test takes before reading
            // them.
            if (loggerName == "Profiles")
            {
                lock (profilesLog) { profilesLog.Add(message); }
            }
        }

        private void Serve()
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once Close stops the listener; returning then ends the
                    // serve loop.
                    context = server.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                var path = context.Request.Url.AbsolutePath;
                // Recorded before answering, so misses appear in requested too.
                lock (requested) { requested.Add(path); }
                byte[] body;
                if (served.TryGetValue(path, out body))
                {
                    // Known paths get their body, with its length set first; unknown paths get 404
                    // with no body.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }

                // Close sends the response before the loop waits for the next request.
                context.Response.Close();
            }
        }
    }
}
