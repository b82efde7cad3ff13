using System;
using System.IO;

namespace PelveNex.IO
{
    /// <summary>
    /// Moves (or renames) each operation's source file to its destination path, with the same
    /// checks as a copy.
    /// </summary>
    public class OperationGroupMove : OperationGroupCopy
    {
        public OperationGroupMove(IOperationProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// A case-only rename (a.jpg to A.jpg) goes through a temporary name, since a file system
        /// that ignores case sees both names as one file.
        /// </summary>
        protected override void Transfer(string source, string destination)
        {
            if (string.Equals(source, destination, StringComparison.OrdinalIgnoreCase))
            {
                var temporary = source + "." + Guid.NewGuid().ToString("N");
                File.Move(source, temporary);
                File.Move(temporary, destination);
                return;
            }
            File.Move(source, destination);
        }
    }
}
