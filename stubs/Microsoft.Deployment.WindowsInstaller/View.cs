// Stand-in for Microsoft.Deployment.WindowsInstaller.View (WiX DTF, not served here): the records
// a query on the stand-in Database selects, fetched one by one.
using System;
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public sealed class View : IDisposable
    {
        private readonly IEnumerable<object[]> rows;
        private IEnumerator<object[]> cursor;

        internal View(IEnumerable<object[]> rows)
        {
            this.rows = rows;
        }

        public void Execute()
        {
            this.cursor = this.rows.GetEnumerator();
        }

        /// <summary>
        /// The next record, or null after the last one.
        /// </summary>
        public Record Fetch()
        {
            if (this.cursor == null)
            {
                throw new InvalidOperationException("The view was not executed");
            }

            return this.cursor.MoveNext() ? new Record(this.cursor.Current) : null;
        }

        public void Dispose()
        {
            this.cursor?.Dispose();
        }
    }
}
