// Stand-in for Microsoft.Deployment.WindowsInstaller.Database (WiX DTF, not served here). Linux
// has no Windows Installer to read an .msi file, so a database opened from a file path throws
// PlatformNotSupportedException; the database a stand-in Session holds keeps its tables in memory
// and answers the simple queries the code makes: SELECT columns FROM table [WHERE column = 'value'].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Deployment.WindowsInstaller
{
    public sealed class Database : IDisposable
    {
        private static readonly Regex selectQuery = new Regex(
            @"^\s*SELECT\s+(?<columns>.+?)\s+FROM\s+`?(?<table>\w+)`?(\s+WHERE\s+`?(?<column>\w+)`?\s*=\s*'(?<value>[^']*)')?\s*$",
            RegexOptions.IgnoreCase);

        private readonly Dictionary<string, Table> tables = new Dictionary<string, Table>(StringComparer.Ordinal);

        /// <summary>
        /// An empty database kept in memory (the one a stand-in Session holds).
        /// </summary>
        public Database()
        {
        }

        public Database(string filePath)
        {
            throw new PlatformNotSupportedException(string.Format(CultureInfo.InvariantCulture, "Windows Installer database '{0}' can't be opened: Windows Installer is not available on this host", filePath));
        }

        /// <summary>
        /// Adds a table to the in-memory database (what the .msi file holds under Windows).
        /// </summary>
        public void AddTable(string name, params string[] columns)
        {
            this.tables[name] = new Table(columns);
        }

        public void AddRow(string table, params object[] values)
        {
            this.tables[table].Rows.Add(values);
        }

        public View OpenView(string sqlFormat, params object[] args)
        {
            return new View(this.Select(args == null || args.Length == 0 ? sqlFormat : string.Format(CultureInfo.InvariantCulture, sqlFormat, args)));
        }

        /// <summary>
        /// The first field of the first record the query selects, or null when it selects none.
        /// </summary>
        public object ExecuteScalar(string sqlFormat, params object[] args)
        {
            using (View view = this.OpenView(sqlFormat, args))
            {
                view.Execute();
                using (Record record = view.Fetch())
                {
                    return record == null ? null : record[1];
                }
            }
        }

        public void Dispose()
        {
        }

        private IEnumerable<object[]> Select(string sql)
        {
            Match match = selectQuery.Match(sql);
            if (!match.Success)
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Query not supported by the stand-in database: {0}", sql));
            }

            Table table = this.tables[match.Groups["table"].Value];
            string columns = match.Groups["columns"].Value.Trim();
            int[] selected = columns == "*"
                ? Enumerable.Range(0, table.Columns.Length).ToArray()
                : columns.Split(',').Select(c => Array.IndexOf(table.Columns, c.Trim().Trim('`'))).ToArray();
            int where = match.Groups["column"].Success ? Array.IndexOf(table.Columns, match.Groups["column"].Value) : -1;

            return table.Rows
                .Where(row => where < 0 || string.Equals(Convert.ToString(row[where], CultureInfo.InvariantCulture), match.Groups["value"].Value, StringComparison.Ordinal))
                .Select(row => selected.Select(i => row[i]).ToArray())
                .ToList();
        }

        private sealed class Table
        {
            public Table(string[] columns)
            {
                this.Columns = columns;
            }

            public string[] Columns { get; }

            public List<object[]> Rows { get; } = new List<object[]>();
        }
    }
}
