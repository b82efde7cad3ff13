/*
 * Reports version 660 only for a SQLite connection whose connection string contains ".opdb6". Any
 * other connection returns false and leaves the version at zero.
 */
using LandeZa.OpticsPro.Interfaces.Database;
using System.Data;
using System.Data.SQLite;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.DopCompatibility.V6.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class Db6VersionReader : IDbVersionReader
    {
        public bool TryReadVersion(IDbConnection connection, out long version)
        {
            version = 0;
            if (!(connection is SQLiteConnection)) return false;
            if (connection.ConnectionString.Contains(".opdb6"))
            {
                version = 660;
                return true;
            }
            return false;
        }
    }
}
