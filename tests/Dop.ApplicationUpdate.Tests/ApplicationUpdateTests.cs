/*
 * Checks two parts of the update library in-process: ReleaseFileParser, which turns a RELEASES
 * file into versions, and AppSetupEventHub, which maps a setup argument and a version to one of
 * its handler methods. Each test gets a fresh temporary folder from the constructor, removed by
 * Dispose, and RecordingHub turns the hub's handler calls into a list to assert on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solvanex.ApplicationUpdate;
using Solvanex.ApplicationUpdate.SquirrelClass;
using Xunit;

namespace Dop.ApplicationUpdate.Tests
{
    public class ApplicationUpdateTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own Guid-named folder
        /// and no files are shared.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "Dop.ApplicationUpdate.Tests", Guid.NewGuid().ToString("N"));

        public ApplicationUpdateTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void ReleaseFileParserReadsTheFullReleasesOfTheFeed()
        {
            string releases = Path.Combine(this.folder, "RELEASES");
            File.WriteAllLines(releases, new[]
            {
                "# feed of the test",
                new string('a', 40) + " LandeZaOpticsPro-11.0.1-full.nupkg 2048",
                new string('b', 40) + " LandeZaOpticsPro-11.0.2-delta.nupkg 512",
                new string('c', 40) + " http://127.0.0.1/feed/LandeZaOpticsPro-11.0.2-full.nupkg 2050",
                "not a release entry",
                string.Empty,
            });

            var versions = new ReleaseFileParser().ParseReleaseFile(releases);

            // The comment, malformed and empty lines add nothing, the 11.0.2 delta adds no extra
            // 11.0.2, and the entry given by URL still counts, giving 11.0.1 then 11.0.2.
            Assert.Equal(new[] { new Version(11, 0, 1), new Version(11, 0, 2) }, versions);
        }

        [Fact]
        public void ReleaseFileParserGivesNullWhenTheFileIsMissing()
        {
            // A missing file gives null rather than an empty list.
            Assert.Null(new ReleaseFileParser().ParseReleaseFile(Path.Combine(this.folder, "RELEASES")));
        }

        [Theory]
        [InlineData("--squirrel-install", "OnInitialInstall 1.2.3")]
        [InlineData("--squirrel-updated", "OnAppUpdate 1.2.3")]
        [InlineData("--squirrel-obsolete", "OnAppObsoleted 1.2.3")]
        [InlineData("--squirrel-uninstall", "OnAppUninstall 1.2.3")]
        [InlineData("--squirrel-firstrun", "OnFirstRun")]
        public void AppSetupEventHubCallsTheHandlerOfTheSetupArgument(string argument, string expected)
        {
            var hub = new RecordingHub();

            // The version argument is 1.2.3-beta but the handler gets 1.2.3, so the part after the
            // dash is dropped; --squirrel-firstrun takes no version even though one is passed.
            Assert.True(hub.HandleEvents(new[] { argument, "1.2.3-beta" }));
            Assert.Equal(new[] { expected }, hub.Calls);
        }

        [Theory]
        [InlineData("")]
        [InlineData("--other 1.2.3")]
        [InlineData("--squirrel-updated")]
        public void AppSetupEventHubCallsNothingWithoutASetupEventAndItsVersion(string commandLine)
        {
            var hub = new RecordingHub();

            // Cases: no arguments, an unknown switch with a version, and a known switch without
            // its version; each returns false and calls no handler.
            Assert.False(hub.HandleEvents(commandLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
            Assert.Empty(hub.Calls);
        }

        /// <summary>
        /// Overrides each handler to log its name and version instead of acting.
        /// </summary>
        private class RecordingHub : AppSetupEventHub
        {
            public List<string> Calls { get; } = new List<string>();

            public override void OnInitialInstall(Version version) => this.Calls.Add("OnInitialInstall " + version);

            public override void OnAppUpdate(Version version) => this.Calls.Add("OnAppUpdate " + version);

            public override void OnAppObsoleted(Version version) => this.Calls.Add("OnAppObsoleted " + version);

            public override void OnAppUninstall(Version version) => this.Calls.Add("OnAppUninstall " + version);

            public override void OnFirstRun() => this.Calls.Add("OnFirstRun");
        }
    }
}
