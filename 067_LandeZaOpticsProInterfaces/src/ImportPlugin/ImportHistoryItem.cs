using System;
using System.Linq;

using PelveNex.Uri;

namespace LandeZa.OpticsPro.Interfaces.ImportPlugin
{
	/// <summary>
	/// Represents an Import History entry
	/// </summary>
	public class ImportHistoryItem : IComparable
	{
		/// <summary>
		/// The Import-Timestamp
		/// </summary>
		public DateTime Timestamp { get; private set; }

		/// <summary>
		/// The display-Name of the import
		/// </summary>
		public string DisplayName { get; private set; }

		/// <summary>
		/// The target directory
		/// </summary>
		public IDopUri Uri { get; private set; }

		/// <summary>
		/// The import plugin for this history item
		/// </summary>
		public IImportPlugin Plugin { get; private set; }

		/// <summary>
		/// Creates an Import History item
		/// </summary>
		/// <param name="plugin">the import plugin</param>
		/// <param name="id">the target directory uri</param>
		/// <param name="displayname">the import description</param>
		/// <param name="timestamp">the import timestamp</param>
		public ImportHistoryItem(IImportPlugin plugin, IDopUri id, string displayname, DateTime timestamp)
		{
			Uri = id;
			Plugin = plugin;
			Timestamp = timestamp;
			DisplayName = displayname;
		}

		/// <summary>
		/// Static method to create an IHI from its serialized form from the user settings
		/// </summary>
		/// <param name="plugin"></param>
		/// <param name="setting"></param>
		/// <returns></returns>
		public static ImportHistoryItem FromSetting(IImportPlugin plugin, string setting)
		{
			// The setting string is split into Uri, display name and timestamp in that order, the
			// same order ToSetting writes them.
			string[] vals = setting.Split(';');
			DateTime timestamp;

			try
			{
			   // A missing third field throws IndexOutOfRange, which the catch turns into the
			   // current UTC time, the same fallback as an unparsable date.
			   if (!DateTime.TryParse(vals[2], out timestamp))
				   timestamp = DateTime.UtcNow;
			}
			catch (Exception)
			{
				timestamp = DateTime.UtcNow;
			}

			return new ImportHistoryItem(plugin, new DopUri(vals[0]), vals[1],timestamp);
		}

		/// <summary>
		/// returns this item as its serialized form to be stored in the user settings.
		/// </summary>
		/// <returns></returns>
		public string ToSetting()
		{
			// Timestamp.ToString() uses the current culture, so the string only round-trips
			// through DateTime.TryParse under the same culture settings.
			return string.Join(";", new string[] { Uri.EncodedUri, DisplayName, Timestamp.ToString() });
		}

		public int CompareTo(object obj)
		{
			// The argument is compared against this item, so sorting orders items newest first.
			if (obj!=null)
				return (obj as ImportHistoryItem).Timestamp.CompareTo(Timestamp);
			return -1;
		}
	}
}
