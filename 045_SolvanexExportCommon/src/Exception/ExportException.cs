/*
 * Wraps a failure during export, keeping the underlying exception plus an optional item name and
 * source path; the message shown is always the inner exception's message.
 */
using System;

namespace Solvanex.Export.Common.Exception
{
    public class ExportException : System.Exception
    {
        public ExportException(System.Exception innerException, string name, string sourcePath)
            : base(null, innerException)
        {
            // A null inner exception is rejected because Message reads InnerException.Message.
            if (innerException == null)
            {
                throw new ArgumentNullException("innerException");
            }

            // Name and SourcePath may be null, as the single-argument constructor passes.
            Name = name;
            SourcePath = sourcePath;
        }

        /// <summary>
        /// For a failure tied to no single item (DeleteDirectoryTask): no name and no source path.
        /// </summary>
        public ExportException(System.Exception innerException)
            : this(innerException, null, null)
        {
        }

        public string Name { get; private set; }

        public string SourcePath { get; private set; }

        public override string Message
        {
            get { return this.InnerException.Message; }
        }
    }
}
