using System;
using System.Data.SQLite;
using System.IO;
using LandeZa.OpticsPro.DopCommon.Services;
using PelveNex.Extensibility;
using PelveNex.Profiles;
using ProgramTestSupport;
using Xunit;

namespace LandeZa.OpticsPro.DopCommon.Tests
{
    /// <summary>
    /// The CAF list the program ships beside it (062), copied at start (init order 9) to the user's
    /// CAF folder.
    /// </summary>
    public class CopyCafListServiceTests : IDisposable
    {
        /// <summary>
        /// The shipped list is found four folders above the test assembly's folder.
        /// </summary>
        private static readonly string Shipped = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(CopyCafListServiceTests).Assembly.Location), "../../../../062_LandeZaOpticsPro/CAFList110.db"));

        static CopyCafListServiceTests()
        {
            // The user's CAF folder is under the local application data, which Mono takes from
            // XDG_DATA_HOME: the test's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestApplicationPaths.Root);
        }

        public void Dispose()
        {
            ServiceLocatorInitializer.UnInitialize();
        }

        [Fact]
        public void TheShippedCafListIsCopiedToTheUsersFolderUnlessTheUsersIsNewer()
        {
            var program = new TestApplicationPaths().ExecutablePath;
            Directory.CreateDirectory(program);
            // The copy overwrites, so a rerun starts from the shipped list again.
            File.Copy(Shipped, Path.Combine(program, "CAFList110.db"), true);
            var userList = Path.Combine(ProfilesConfigDefault.DefaultCafRootDirectory, "CAFList110.db");
            // Makes sure the user's list is under the test root before anything is written there.
            Assert.StartsWith(TestApplicationPaths.Root, userList);

            Start();
            Version version;
            Assert.True(ProfilesManager.TryGetCaflistVersion(userList, out version));
            Assert.Equal(new Version(1, 0, 0, 0), version);

            // Clears the locator so that the second Start can register the same types again, since
            // each RegisterType call must return true.
            ServiceLocatorInitializer.UnInitialize();
            using (var connection = new SQLiteConnection(string.Format("data source=\"{0}\"", userList)))
            {
                connection.Open();
                // Sets the Version column of every row in Info.
                using (var command = new SQLiteCommand("update Info set Version = @version", connection))
                {
                    command.Parameters.AddWithValue("@version", "1.1.0.0");
                    command.ExecuteNonQuery();
                }
            }

            Start();
            Assert.True(ProfilesManager.TryGetCaflistVersion(userList, out version));
            // The user's copy is now newer than the shipped one, so the second start keeps
            // 1.1.0.0.
            Assert.Equal(new Version(1, 1, 0, 0), version);
        }

        private static void Start()
        {
            foreach (var type in new[] { typeof(CopyCafListService), typeof(ProfilesManager), typeof(CafListHelper), typeof(ProfilesConfig), typeof(TestApplicationPaths) })
            {
                // A false result means the type could not be registered, and the test fails at
                // this point.
                Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type));
            }

            ServiceLocatorInitializer.Initialize();
        }
    }
}
