/*
 * Tests the analytics module from end to end. One test registers the analytics assembly and three
 * test modules with the service locator, tracks an event, and reads the lines that the logger
 * backend writes. One checks that a type-level dynamic payload can read another key of the same
 * payload holder. One points the Mixpanel backend at a local HTTP listener and decodes what it
 * posts. The small classes at the top answer with fixed values, and each test that changes shared
 * state (the log handler, the locator, the Mixpanel URL setting) puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Logger;
using Solvanex.Analytics.Attributes;
using Solvanex.Analytics.Backends.Mixpanel;
using Solvanex.Analytics.Interfaces;
using Solvanex.Analytics.Service;
using Xunit;

namespace Dop.Analytics.Tests
{
    /// <summary>
    /// Startup timing service with fixed answers: zero startup times and a 1.5-minute session. It
    /// can always be closed, and its init and close do nothing.
    /// </summary>
    public class StartupService : IAppStartupService
    {
        public event Action ApplicationStarted;
        public TimeSpan StartupDuration { get { return TimeSpan.Zero; } }
        public TimeSpan ClrStartupDuration { get { return TimeSpan.Zero; } }
        public TimeSpan SessionDuration { get { return TimeSpan.FromMinutes(1.5); } }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>
    /// Data collection settings that always allow and authorize collection and never force it;
    /// assigning IsAuthorized has no effect.
    /// </summary>
    public class Consent : IDataCollectionSettings
    {
        public event Action IsAuthorizedChanged;
        public bool CanCollect { get { return true; } }
        public bool IsAuthorized { get { return true; } set { } }
        public bool IsCollectForced { get { return false; } }
    }

    /// <summary>Stands for the program's session providers (062), read at every phase.</summary>
    public class SessionProvider : ISynchronousAnalyticsProvider
    {
        public ProviderCompatibility Compatibility { get { return ProviderCompatibility.All; } }
        /// <summary>
        /// Each call returns the single pair Session = test, which the first test finds in the log
        /// as the line " - Session : test".
        /// </summary>
        public IDictionary<string, object> GetAnalytics() { return new Dictionary<string, object> { { "Session", "test" } }; }
    }

    /// <summary>
    /// User id module with a fixed GUID; the Mixpanel test expects this same GUID back as the
    /// event's distinct_id.
    /// </summary>
    public class FixedUserId : IUserIdModule
    {
        public Guid UserId { get { return new Guid("00000000-0000-0000-0000-000000000079"); } }
    }

    public class AnalyticsTests
    {
        [Fact]
        public void TrackedEventReachesTheLoggerBackendThroughTheService()
        {
            var lines = new List<string>();
            // The handler may run on whichever thread writes the log, so the list is locked both
            // here and where it is read after closing.
            LoggerManager.LogAddedGlobalHandler handler = (name, level, message) =>
            {
                // Only lines from the logger named Analytics are kept; every other logger's lines
                // are ignored.
                if (name == "Analytics")
                {
                    lock (lines) { lines.Add(message); }
                }
            };
            Assert.NotNull(LoggerManager.Instance);
            LoggerManager.LogAdded += handler;
            try
            {
                // As 059/076 join it: the assembly by file name, the program's modules by type.
                Assert.True(ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(IAnalyticsService).Assembly.Location));
                ServiceLocatorInitializer.Registry.RegisterType(typeof(StartupService));
                ServiceLocatorInitializer.Registry.RegisterType(typeof(Consent));
                ServiceLocatorInitializer.Registry.RegisterType(typeof(SessionProvider));
                ServiceLocatorInitializer.Initialize();
                try
                {
                    // TrackEvent is called on the located service, and the asserts run only after
                    // UnInitialize, once the queue has been drained.
                    PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IAnalyticsService>().TrackEvent("Photo opened");
                }
                finally
                {
                    // Closing drains the queue before the backends stop.
                    Assert.True(ServiceLocatorInitializer.UnInitialize());
                }
            }
            finally
            {
                // Removed in finally so that a failing test doesn't leave its handler on the
                // static LogAdded event for later tests.
                LoggerManager.LogAdded -= handler;
            }

            lock (lines)
            {
                // The event line carries a context after the name, so only its start is matched.
                Assert.Contains(lines, x => x.StartsWith("TrackValue -> Photo opened (Context: "));
                Assert.Contains(" - Session : test", lines);
                // The test tracks no such event itself; this line appears as a result of closing
                // the service.
                Assert.Contains(lines, x => x.StartsWith("TrackValue -> Session ended"));
                // No user id module is registered here, so the Mixpanel backend is not composed.
                Assert.DoesNotContain("Starting MIXPANEL analytics backend", lines);
            }
        }

        [Fact]
        public void TypeLevelDynamicPayloadReadsAnotherKeyOfTheSameObject()
        {
            // The object's payload holder stands for the object itself, as a type-level payload sees it.
            var target = new AnalyticsObjectAttribute();
            target.RegisterPayload("Count", 3);
            // The getter is bound to the same holder and key, so when the payload is built, Total
            // takes Count's value of 3.
            target.RegisterDynamicPayload("Total", new GetterObject(target, "Count", null, null).GetValue);

            Assert.Equal(3, target.GetAnalyticsPayload()["Total"]);
        }

        [Fact]
        public void MixpanelBackendPostsTheEventToTheConfiguredUrl()
        {
            // Binding to port 0 lets the system pick a free port, and the listener stops at once
            // so HttpListener can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var url = string.Format("http://127.0.0.1:{0}/track/", port);
            var settings = Solvanex.Analytics.Properties.Settings.Default;
            var previousUrl = settings.MixpanelTrackUrl;
            // The indexer changes the setting only for this run; the previous URL is restored in
            // finally.
            settings["MixpanelTrackUrl"] = url;
            using (var server = new HttpListener())
            {
                server.Prefixes.Add(url);
                server.Start();
                // Serves one request on a worker thread: it reads the whole body, answers "1", and
                // returns the body for the asserts.
                var received = Task.Run(() =>
                {
                    var context = server.GetContext();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        body = reader.ReadToEnd();
                    }

                    var answer = Encoding.ASCII.GetBytes("1");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                    return body;
                });

                try
                {
                    var backend = new MixpanelBackend(new FixedUserId());
                    backend.Start();
                    backend.TrackValues("Export done", new Dictionary<string, object> { { "Items", 3 } }, new TrackingContext());
                    backend.Stop();
                }
                finally
                {
                    settings["MixpanelTrackUrl"] = previousUrl;
                }

                // Waits up to 10 seconds for the single request; false means nothing reached the
                // listener.
                Assert.True(received.Wait(10000));
                Assert.StartsWith("data=", received.Result);
                // The body is "data=" followed by a value. Substring(5) skips that prefix, and the
                // value is URL-unescaped, Base64-decoded and read as UTF-8 JSON.
                var json = Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(received.Result.Substring(5))));
                var sent = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(json);
                var properties = (Dictionary<string, object>)sent["properties"];
                Assert.Equal("Export done", sent["event"]);
                Assert.Equal("MIXPANEL_TOKEN", properties["token"]);
                Assert.Equal("00000000-0000-0000-0000-000000000079", properties["distinct_id"]);
                // JavaScriptSerializer returns whole numbers as int, so the 3 sent compares equal
                // to int 3.
                Assert.Equal(3, properties["Items"]);
            }
        }
    }
}
