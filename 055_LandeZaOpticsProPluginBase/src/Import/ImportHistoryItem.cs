using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using System.Windows.Media;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    /// <summary>
    /// One history entry. It sorts newest first and saves as "uri;name;timestamp".
    /// </summary>
    [DebuggerDisplay("Name: {DisplayName}, timestamp: {Timestamp}")]
    public class ImportHistoryItem : IImportHistoryItem
    {
        private readonly string serializedHistoryItem;

        public ImportHistoryItem(IImportPlugin plugin, [NotNull] IDopUri id, string displayname, DateTime timestamp)
        {
            Uri = id;
            Plugin = plugin;
            Timestamp = timestamp;
            DisplayName = displayname;
            // The string is built once here and the properties cannot change later, so ToSetting
            // always matches them. The invariant format drops fractional seconds, so a reloaded
            // entry can differ by up to one second.
            // The URI goes in whole (EncodedUri), as FromSetting reads it back with new DopUri;
            // DopUri.ToString gives the path only.
            string[] elements = new string[] { Uri.EncodedUri, DisplayName, Timestamp.ToString(CultureInfo.InvariantCulture) };
            serializedHistoryItem = string.Join(";", elements);
        }

        public DateTime Timestamp
        {
            get;
            private set;
        }

        public string DisplayName
        {
            get;
            private set;
        }

        public virtual ImageSource Icon
        {
            get { return Plugin.Icon; }
        }

        public IDopUri Uri
        {
            get;
            private set;
        }

        public IImportPlugin Plugin
        {
            get;
            private set;
        }

        /// <summary>
        /// Inverse of ToSetting. The string must hold at least two ';'-separated fields, or the
        /// name read below throws outside the try.
        /// </summary>
        public static IImportHistoryItem FromSetting(IImportPlugin plugin, string s)
        {
            string[] parts = s.Split(';');
            DateTime timestamp;
            try
            {
                // The timestamp is the last field, as a name may hold ';'. If there are fewer than
                // three fields, parts[2] throws inside the try, and the timestamp becomes now.
                DateTime.TryParse(parts[Math.Max(2, parts.Length - 1)], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out timestamp);
                // Marks the value as UTC without shifting the clock time.
                timestamp = DateTime.SpecifyKind(timestamp, DateTimeKind.Utc);
            }
            catch (Exception)
            {
                timestamp = DateTime.UtcNow;
            }
            return new ImportHistoryItem(plugin, new DopUri(parts[0]), string.Join(";", parts, 1, Math.Max(1, parts.Length - 2)), timestamp);
        }

        public string ToSetting()
        {
            return serializedHistoryItem;
        }


        /// <summary>
        /// Reversed comparison, so sorting puts the newest entries first. Any object that is not a
        /// history item comes before this one.
        /// </summary>
        public int CompareTo(object obj)
        {
            IImportHistoryItem other = obj as IImportHistoryItem;
            if (other != null)
            {
                return other.Timestamp.CompareTo(this.Timestamp);
            }
            return -1;
        }
    }
}
