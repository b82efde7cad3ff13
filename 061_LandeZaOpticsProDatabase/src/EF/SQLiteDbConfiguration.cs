using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// Registers SQLite with Entity Framework in code, so that the catalogue opens without any
    /// application configuration file: the connection string's provider "System.Data.SQLite" gets
    /// its ADO.NET factory and the Entity Framework 6 provider services of System.Data.SQLite.EF6.
    /// </summary>
    public class SQLiteDbConfiguration : DbConfiguration
    {
        private static readonly object Locker = new object();
        private static bool isRegistered;

        public SQLiteDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }

        /// <summary>
        /// Sets this configuration once per application domain, before the first context is
        /// created (Entity Framework refuses a configuration set after its first use).
        /// </summary>
        public static void Register()
        {
            lock (Locker)
            {
                if (!isRegistered)
                {
                    SetConfiguration(new SQLiteDbConfiguration());
                    isRegistered = true;
                }
            }
        }
    }
}
