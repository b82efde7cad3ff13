/*
 * Builds the Open With session for a set of export items, restoring saved settings when the
 * application settings hold a serialized session. Every item must implement IOpenWithItem. Cast
 * defers that check until the items are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Export.OpenWith.Properties;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.UI.Serialization;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Session;

namespace LandeZa.OpticsPro.Export.OpenWith.Session
{
    /// <summary>
    /// Factory to create Open With export sessions.
    /// </summary>
    public class OpenWithExportSessionFactory : IExportSessionFactory
    {
        /// <inheritdoc/>
        public IExportSession Create(IEnumerable<IExportItem> items)
        {
            var openWithItems = items.Cast<IOpenWithItem>();
            // With no saved settings, the session constructor's defaults are used.
            if (string.IsNullOrEmpty(Settings.Default.ExportSettings))
            {
                return new OpenWithSession(openWithItems);
            }
            OpenWithSession openWithSession;
            // FileOutputSettings is listed as a known type so the saved output settings can be
            // restored. Items is not a data member, so the restored session needs the current
            // items set here.
            if (SerializationHelper.TryDeserialize(Settings.Default.ExportSettings, new[] { typeof(FileOutputSettings) }, out openWithSession))
            {
                openWithSession.Items = openWithItems;
            }
            else
            {
                // If the saved text cannot be deserialized, it is ignored and defaults are used.
                openWithSession = new OpenWithSession(openWithItems);
            }

            return openWithSession;
        }

        /// <inheritdoc/>
        public IExportSession Create(IExportSession exportSession, IEnumerable<IExportItem> items)
        {
            // Creating a session from an existing one is not supported and always throws.
            throw new NotSupportedException();
        }
    }
}
