/*
 * Runs the crash handler end to end on disk. Each test instance gets its own temporary folder and
 * current-user registry key through TestPaths. It also gets an NLog configuration that writes the
 * program's log file into that folder, and a CrashHandlingService built from the real report
 * content factories. HandleCrash writes a zip report into CrashReportPath, sends an "Abnormal
 * termination" event to TestAnalytics and counts the crash in CrashStatsCollector. The tests read
 * the zip back with Ionic.Zip. xUnit makes a new instance for each test, and Dispose removes the
 * logging configuration, the key and the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ionic.Zip;
using LandeZa.OpticsPro.Interfaces;
using Microsoft.Win32;
using NLog;
using NLog.Config;
using NLog.Targets;
using PelveNex.Logger;
using Solvanex.CrashHandler;
using Solvanex.CrashHandler.Interfaces;
using Solvanex.CrashHandler.Properties;
using Solvanex.CrashHandler.Report;
using Solvanex.CrashHandler.Service;
using Xunit;

namespace Dop.CrashHandler.Tests
{
    public class CrashHandlingTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format, 32 hex digits, gives each test instance its own folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "CrashHandlerTests-" + Guid.NewGuid().ToString("N"));
        private readonly TestPaths paths;
        private readonly TestAnalytics analytics = new TestAnalytics();
        private readonly CrashStatsCollector crashStats;
        private readonly CrashHandlingService service;

        public CrashHandlingTests()
        {
            // The registry key name is also made unique. TestPaths opens it under HKCU only when
            // asked, and Dispose deletes it.
            this.paths = new TestPaths(this.root, @"Software\CrashHandlerTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.paths.LogPath);
            // The log content factory picks this file up from LogPath, and the first test checks
            // its text in the zip.
            File.WriteAllText(Path.Combine(this.paths.LogPath, "dopcor.txt"), "dopcor log line");

            // The program's log file sits in the test's folder: the report finds it through the
            // logger's file targets (LoggerManager.GetLogPaths).
            var configuration = new LoggingConfiguration();
            // The rule routes every level to this file, where the first test finds the handler's
            // "Main Error" entry.
            configuration.AddRuleForAllLevels(new FileTarget("file") { FileName = Path.Combine(this.paths.LogPath, "LandeZaOpticsPro.txt") });
            LogManager.Configuration = configuration;

            // No run reaches the real crash service.
            Settings.Default["Dop_CrashHandler_WSCollectDump_WSCollectDump"] = "http://127.0.0.1:9/CollectDumpInfo/WSCollectDump.asmx";

            // The content factories the program exports; the dump step fails without dbghelp.dll
            // (Windows) and the report goes on with what it has.
            var factory = new CrashReportFactory(new ICrashReportContentFactory[]
            {
                new CrashDescriptionContentFactory(new TestFeature(), new TestActivationService(), new TestUserId()),
                new CrashLogContentFactory(),
                new CrashDumpContentFactory()
            });
            // The collector shares the test paths, and the first test reads its crash count after
            // HandleCrash.
            this.crashStats = new CrashStatsCollector(this.paths);
            // The statistic pusher is Lazy, so it is created only if the handler asks for it.
            this.service = new CrashHandlingService(factory, this.analytics, new TestUserId(), this.paths, this.crashStats,
                new Lazy<IStatisticPusherService>(() => new TestStatisticPusher()), null)
            {
                // With no dialog and no kill, HandleCrash returns to the test. The process passed
                // in is the test runner itself.
                DisplayDialog = false,
                KillAfterCrash = false
            };
        }

        public void Dispose()
        {
            // Dropping the configuration before the folder is deleted lets NLog let go of the log
            // file it writes.
            LogManager.Configuration = null;
            // The false argument makes a key that was never created no error.
            Registry.CurrentUser.DeleteSubKeyTree(this.paths.RegistryKey, false);
            // Deletes recursively, including the reports and logs.
            Directory.Delete(this.root, true);
        }

        [Fact]
        public void CrashIsSavedAsZipWithDescriptionAndLogsAndCounted()
        {
            // Thrown gives the exception a stack trace, as a real crash would have.
            this.service.HandleCrash(Process.GetCurrentProcess(), Thrown(new InvalidOperationException("test crash")));

            // Single also checks that exactly one report was written. The handler creates
            // CrashReportPath itself, because this test does not.
            var report = Directory.GetFiles(this.paths.CrashReportPath).Single();
            using (var zip = ZipFile.Read(report))
            {
                Assert.Contains("test crash", Read(zip["CrashReport.xml"]));
                // The product variation comes from TestFeature's Elite edition.
                Assert.Contains("<ProductVariation>OpticsProElite</ProductVariation>", Read(zip["CrashReport.xml"]));
                Assert.Equal("dopcor log line", Read(zip["dopcor.txt"]));
                Assert.Contains("Main Error", Read(zip["LandeZaOpticsPro.txt"]));
                // The zip comment carries the user id from TestUserId.
                Assert.Contains("UserId=00000000-0000-0000-0000-000000000010", zip.Comment);
            }

            // TestAnalytics keeps every TrackValues call, and only the termination event is picked
            // out here.
            var termination = this.analytics.Values.Single(v => v.Key == "Abnormal termination").Value;
            Assert.Equal("Crash OpticsPro", termination["Reason"]);
            Assert.Equal(1, this.crashStats.OpticsProCrashCount);
        }

        [Fact]
        public void AMessageLoggedWithTheProgramsShippedConfigurationIsInTheLogsTheReportCollects()
        {
            // The configuration beside the built GartaRix.exe; its log folder is relative, and the
            // program runs from its folder (here the test's folder stands in for it).
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // The relative path climbs four folders from the test's output folder to the program's
            // Debug build, so it depends on the repository layout.
            LogManager.Configuration = new XmlLoggingConfiguration(Path.Combine(folder, "../../../../062_LandeZaOpticsPro/bin/Debug/GartaRix.exe.nlog"));
            // The configuration's log folder is relative, so the current directory decides where
            // the file lands.
            Environment.CurrentDirectory = folder;
            var message = "shipped configuration " + Guid.NewGuid();

            LoggerManager.Instance.Info("Program", message);
            // Flush makes sure the message is on disk before the file is read.
            LogManager.Flush();

            // CreateReport with null returns a zippable whose Files keys are the full paths of the
            // collected logs.
            var logs = ((IFileZippable)new CrashLogContentFactory().CreateReport(null)).Files.Keys;
            Assert.Contains(message, File.ReadAllText(logs.Single(f => Path.GetFileName(f) == "LandeZaOpticsPro.txt")));
        }

        [Fact]
        public void EleventhReportDropsTheOldest()
        {
            Directory.CreateDirectory(this.paths.CrashReportPath);
            // Ten files dated 20 down to 11 days ago, so old0 is the oldest and old9 the newest.
            for (int i = 0; i < 10; i++)
            {
                var file = Path.Combine(this.paths.CrashReportPath, "old" + i + ".zip");
                File.WriteAllText(file, string.Empty);
                // Windows reads the creation time; Mono on Linux reports the last write time as it.
                File.SetCreationTime(file, DateTime.Now.AddDays(i - 20));
                File.SetLastWriteTime(file, DateTime.Now.AddDays(i - 20));
            }

            // The new report makes eleven files. The handler keeps ten and drops old0, the oldest
            // by date.
            this.service.HandleCrash(Process.GetCurrentProcess(), Thrown(new InvalidOperationException("eleventh")));

            var names = Directory.GetFiles(this.paths.CrashReportPath).Select(Path.GetFileName).ToList();
            Assert.Equal(10, names.Count);
            Assert.DoesNotContain("old0.zip", names);
            Assert.Contains("old1.zip", names);
        }

        /// <summary>
        /// An exception made with new has no stack trace until it is thrown, so throwing and
        /// catching it fills one in.
        /// </summary>
        private static Exception Thrown(Exception exception)
        {
            try
            {
                throw exception;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        /// <summary>
        /// OpenReader gives the entry's uncompressed bytes, and both using blocks close the stream
        /// after reading.
        /// </summary>
        private static string Read(ZipEntry entry)
        {
            using (var stream = entry.OpenReader())
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
