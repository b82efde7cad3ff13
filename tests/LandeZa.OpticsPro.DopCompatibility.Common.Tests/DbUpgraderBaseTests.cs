/*
 * Tests DbUpgraderBase through Step, whose version range and result are set in its constructor,
 * against a temporary SQLite file. The test writes the file's user_version before the upgrade and
 * reads it afterwards. The base reads the version through UserVersionReader and commits through
 * DatabaseServiceFake, which counts the commits. The tests check that a successful step stamps
 * ToVersion and commits once, and that a failed step leaves the version as it was so the step
 * matches again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using Xunit;

namespace LandeZa.OpticsPro.DopCompatibility.Common.Tests
{
    public class DbUpgraderBaseTests : IDisposable
    {
        /// <summary>
        /// The file's name is unique to each test instance, and the file is first created when
        /// SetVersion opens a connection to it.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".opdb");
        private readonly DatabaseServiceFake databaseService = new DatabaseServiceFake();

        [Fact]
        public void Upgrade_RunsTheStepFromAVersionInRangeAndStampsTheTargetVersion()
        {
            SetVersion(1050);
            var step = new Step(1050, 1100, true, databaseService);
            string databasePath = path;

            // The path is passed by ref, so the base may change it; the local variable takes any
            // new value.
            Assert.True(step.Upgrade(ref databasePath, false));
            // The file started at 1050 and the step's ToVersion was written over it.
            Assert.Equal(1100, ReadVersion());
            // One commit follows the one successful run.
            Assert.Equal(1, databaseService.Commits);

            // The range is half-open: a file at ToVersion no longer matches, and the step does not run.
            Assert.False(step.Upgrade(ref databasePath, false));
            // The second call starts at 1100, which is outside [1050, 1100), so DoUpgrade is not
            // called again and Runs stays 1.
            Assert.Equal(1, step.Runs);
        }

        [Fact]
        public void Upgrade_FailedStepKeepsTheVersionSoTheNextAttemptMatchesAgain()
        {
            SetVersion(1050);
            var step = new Step(1050, 1100, false, databaseService);
            string databasePath = path;

            Assert.False(step.Upgrade(ref databasePath, false));
            Assert.False(step.Upgrade(ref databasePath, false));

            // Both calls find 1050 still inside the range, so DoUpgrade runs each time.
            Assert.Equal(2, step.Runs);
            Assert.Equal(1050, ReadVersion());
            // No commit follows a failed step.
            Assert.Equal(0, databaseService.Commits);
        }

        public void Dispose()
        {
            // Closes pooled connections so they no longer hold the file when it is deleted.
            SQLiteConnection.ClearAllPools();
            File.Delete(path);
        }

        private void SetVersion(long version)
        {
            // The version is a long, so only digits go into the statement text.
            Execute(string.Format("pragma main.user_version = {0};", version));
        }

        private long ReadVersion()
        {
            return (long)Execute("pragma main.user_version");
        }

        /// <summary>
        /// Each call opens its own connection and closes it on return. It gives the first column of
        /// the first row, or null when the statement returns no rows.
        /// </summary>
        private object Execute(string sql)
        {
            using (var connection = new SQLiteConnection(string.Format("data source=\"{0}\"", path)))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Reads the schema version from SQLite user_version, as the program's version reader does.
        /// </summary>
        private class UserVersionReader : IDbVersionReader
        {
            public bool TryReadVersion(IDbConnection connection, out long version)
            {
                using (var command = new SQLiteCommand("PRAGMA main.user_version", (SQLiteConnection)connection))
                {
                    version = (long)command.ExecuteScalar();
                    return true;
                }
            }
        }

        /// <summary>
        /// DoUpgrade never touches the file, so any version change comes only from the base class.
        /// </summary>
        private class Step : DbUpgraderBase
        {
            private readonly long fromVersion;
            private readonly long toVersion;
            private readonly bool succeeds;

            public Step(long fromVersion, long toVersion, bool succeeds, IDopDatabaseService databaseService)
                : base(new IDbVersionReader[] { new UserVersionReader() }, databaseService)
            {
                this.fromVersion = fromVersion;
                this.toVersion = toVersion;
                this.succeeds = succeeds;
            }

            public int Runs { get; private set; }

            public override long FromVersion => fromVersion;

            public override long ToVersion => toVersion;

            protected override bool DoUpgrade(string path)
            {
                // Counts the calls, so the tests can tell whether the base reached DoUpgrade.
                Runs++;
                return succeeds;
            }
        }

        /// <summary>
        /// Only CommitWAL is reached by the upgrade steps; it counts the commits.
        /// </summary>
        private class DatabaseServiceFake : IDopDatabaseService
        {
            public int Commits { get; private set; }

            /// <summary>
            /// Only this member works. Every other member throws NotSupportedException, so any
            /// other call fails the test, and the events accept handlers but never raise them.
            /// </summary>
            public void CommitWAL() => Commits++;

            public event Action<IDbImporterProgression> ImportDatabaseStarted { add { } remove { } }
            public event Action<IDbImporterProgression> ImportDatabaseFinished { add { } remove { } }
            public event Action DatabaseClosed { add { } remove { } }
            public bool IsDatabaseOpened => throw new NotSupportedException();
            public string DefaultDatabaseFolderPath => throw new NotSupportedException();
            public string DefaultDatabaseFileName => throw new NotSupportedException();
            public string DatabaseFolderPath { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public string DatabaseFileName { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public string DatabaseFullPath => throw new NotSupportedException();
            public long CurrentDbVersion => throw new NotSupportedException();
            public IEnumerable<IDbImporterDescriptor> ImportersDescriptors => throw new NotSupportedException();
            public void SaveDatabase() => throw new NotSupportedException();
            public bool OpenDatabase(string customDatabaseFullPath = null) => throw new NotSupportedException();
            public void CloseDatabase() => throw new NotSupportedException();
            public void SetDatabaseFullPath(string tempDb) => throw new NotSupportedException();
            public void MoveDatabase(string destinationFolderPath) => throw new NotSupportedException();
            public void ReloadDatabase() => throw new NotSupportedException();
            public bool BackupDatabase(string path, out string actualPath, bool addCurrentTimeSuffix = false, bool overwrite = false) => throw new NotSupportedException();
            public bool RestoreDatabase(string path) => throw new NotSupportedException();
            public bool TryGetDatabaseVersion(string databaseFilename, out long version, out bool isCurrentVersion) => throw new NotSupportedException();
            public void ImportDatabase(string filePath, IDbImporterDescriptor importerDescriptor) => throw new NotSupportedException();
            public void SetDatabaseFolder(string databaseFolder) => throw new NotSupportedException();
            public void CreateDatabaseFromResource(string dbPath) => throw new NotSupportedException();
            public void InitService() => throw new NotSupportedException();
            public bool CanCloseService() => throw new NotSupportedException();
            public void CloseService() => throw new NotSupportedException();
        }
    }
}
