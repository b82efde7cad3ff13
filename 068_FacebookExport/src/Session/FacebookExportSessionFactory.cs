/*
 * Creates export sessions and restores the previous choices from the saved ExportSettings string
 * when it can. If nothing is saved, the session gets its default settings. If the saved data
 * cannot be read, a fresh session is built as a fallback. Restored and fallback sessions are then
 * adjusted to match the current items and the pixel sizing rule.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using LandeZa.OpticsPro.OutputSettings;

using PelveNex.UI.Serialization;

using Solvanex.Export.Common.Interfaces.Upload;

using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.ExportItem;

using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.DopCommon.Extensions;
using FacebookExport.Interfaces;
using FacebookExport.Models;

namespace FacebookExport.Session
{
    internal class FacebookExportSessionFactory : IExportSessionFactory
    {
        public IExportSession Create(IEnumerable<IExportItem> items)
        {
            if (items.IsNullOrEmpty())
                throw new ArgumentNullException("items");
            
            // This early return skips ValidateSettings. The new session already uses pixel units,
            // but ExportOriginalImages is left at its default.
            if (string.IsNullOrEmpty(Properties.Settings.Default.ExportSettings))
                return new FacebookExportSession(items);

            // The album and output settings are declared as interfaces, so the concrete types are
            // listed for deserialization.
            var knownTypes = new[] {typeof(FileOutputSettings),
                                    typeof(FacebookAlbum),
                                    typeof(FacebookDefaultAlbum)};

            FacebookExportSession session;
            if (SerializationHelper.TryDeserialize(Properties.Settings.Default.ExportSettings, knownTypes, out session))
            {
                // ExportItems is not stored, so the items for this export are attached to the
                // restored session.
                session.ExportItems = items;
            }
            else
            {
                session = new FacebookExportSession(items);
            }

            ValidateSettings(session);

            return session;
        }

        /// <summary>
        /// The previous session is ignored, so the session is always rebuilt from the saved
        /// settings and the new items.
        /// </summary>
        public IExportSession Create(IExportSession exportSession, IEnumerable<IExportItem> items)
        {
            return Create(items);
        }

        private void ValidateSettings(FacebookExportSession facebookExportSession)
        {
            // A single raw item is enough to turn off exporting originals for the whole session.
            if (facebookExportSession.ExportItems.OfType<IPhotoUploadExportItem>().Any(x => x.IsRaw))
            {
                facebookExportSession.ExportOriginalImages = false;
            }

            // Any non-pixel unit is replaced with pixels and a width of 1024. A session that
            // already uses pixels keeps its width.
            if (facebookExportSession.OutputSettings.OutputSizeUnit != ImageSizeUnit.Pixels)
            {
                facebookExportSession.OutputSettings.OutputSizeUnit = ImageSizeUnit.Pixels;
                facebookExportSession.OutputSettings.OutputWidth = 1024;
            }
        }
    }
}
