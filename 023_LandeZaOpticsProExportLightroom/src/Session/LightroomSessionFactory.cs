/*
 * Builds the Lightroom export session and reuses the settings saved in the user-scoped
 * ExportSettings string when they deserialize. Whatever was saved, the session's items are always
 * the ones passed in. FileOutputSettings is given as a known type so that saved output settings
 * can be read back. Building from an existing session is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Session;
using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
using LandeZa.OpticsPro.Export.Lightroom.Properties;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.UI.Serialization;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Export.Lightroom.Session
{
	public class LightroomSessionFactory : IExportSessionFactory
	{
		public IExportSession Create(IEnumerable<IExportItem> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException(nameof(items));
			}

			// Cast is lazy, so an item that is not an ILightroomItem throws only when the sequence
			// is enumerated, not here.
			var lightroomItems = items.Cast<ILightroomItem>();

			// No serialized LightroomSession found, create a new one.
			if (string.IsNullOrEmpty(Settings.Default.ExportSettings))
			{
				return new LightroomSession(lightroomItems);
			}

			var formatters = new[] { typeof(FileOutputSettings) };
			LightroomSession session;

			if (SerializationHelper.TryDeserialize(Settings.Default.ExportSettings, formatters, out session))
			{
				session.Items = lightroomItems;
			}
			else
			{
				// Deserialization failed, create a new one.
				session = new LightroomSession(lightroomItems);
			}

			return session;
		}

		public IExportSession Create(IExportSession exportSession, IEnumerable<IExportItem> items)
		{
			throw new NotSupportedException();
		}
	}
}
