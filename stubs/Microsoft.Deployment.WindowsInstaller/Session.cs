// Stand-in for Microsoft.Deployment.WindowsInstaller.Session (WiX DTF, not served here). Windows
// Installer is a host Linux lacks: this session holds its properties in a dictionary, its
// CustomActionData and an in-memory Database, and writes its log lines to the console.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Deployment.WindowsInstaller
{
    public sealed class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public Session()
        {
            this.CustomActionData = new CustomActionData();
            this.Database = new Database();
        }

        public CustomActionData CustomActionData { get; }

        public Database Database { get; }

        /// <summary>
        /// An installer property; a property that was never set reads as the empty string, as
        /// Windows Installer gives it.
        /// </summary>
        public string this[string property]
        {
            get
            {
                string value;
                return this.properties.TryGetValue(property, out value) ? value : string.Empty;
            }
            set { this.properties[property] = value ?? string.Empty; }
        }

        public void Log(string format, params object[] args)
        {
            Console.WriteLine(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}
