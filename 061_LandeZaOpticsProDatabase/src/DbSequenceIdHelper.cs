/*
 * Reads a table's current SQLite sequence value once, when the helper is built. After that it
 * hands out ids by atomically incrementing that value in memory, so concurrent callers each get a
 * distinct id without a further database query.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Database;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Database
{
    /// <summary>
    /// Provides increasing ids starting from the current SQLite sequence value of a table
    /// </summary>
    public class DbSequenceIdHelper
    {
        private long sequenceId = -1L;

        [ExcludeFromCodeCoverage]
        public DbSequenceIdHelper(string tableName) : this(tableName, DOPDB.Instance)
        {
        }

        internal DbSequenceIdHelper([Required] string tableName, [NotNull] IDopDb dopDb)
        {
            sequenceId = GetDatabaseSequenceId(tableName, dopDb);
        }

        public long GetNext()
        {
            // Returns the value after the increment, so a stored seq of 41 yields 42, then 43.
            return Interlocked.Increment(ref sequenceId);
        }

        private long GetDatabaseSequenceId(string tableName, IDopDb dopDb)
        {
            // When the table has no sqlite_sequence row, FirstOrDefault gives 0, so the first id
            // is 1.
            return dopDb.ExecuteSQLQuery<long>("select seq from sqlite_sequence where name = {0}", tableName).FirstOrDefault();
        }
    }
}
