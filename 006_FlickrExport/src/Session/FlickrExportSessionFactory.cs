namespace FlickrExport.Session
{
    using LandeZa.OpticsPro.DopCommon.Extensions;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using Solvanex.Export.Common.Interfaces.Upload;
    using Solvanex.Export.Interfaces.ExportItem;
    using Solvanex.Export.Interfaces.Session;
    using PelveNex.UI.Serialization;
    using FlickrExport.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class FlickrExportSessionFactory : IExportSessionFactory
    {
        public IExportSession Create(IEnumerable<IExportItem> items)
        {
            if (items.IsNullOrEmpty())
            {
                throw new ArgumentNullException("items");
            }

            // An empty stored string means no options were saved yet, so a default session is
            // returned without validation.
            if (string.IsNullOrEmpty(Properties.Settings.Default.ExportSettings))
            {
                return new FlickrExportSession(items);
            }

            FlickrExportSession flickrExportSession;
            // FileOutputSettings is listed as a known type because OutputSettings is declared as
            // an interface, and the serializer needs the concrete type to rebuild it.
            bool result = SerializationHelper.TryDeserialize(Properties.Settings.Default.ExportSettings, new[] { typeof(LandeZa.OpticsPro.OutputSettings.FileOutputSettings) }, out flickrExportSession);

            // The deserialize session seems ok
            if (result)
            {
                // Export items are not serialized, so the current items are attached to the
                // restored session.
                flickrExportSession.ExportItems = items;
            }
            else
            {
                // Stored options that cannot be read fall back to defaults instead of failing the
                // export.
                flickrExportSession = new FlickrExportSession(items);
            }

            this.ValidateSettings(flickrExportSession);

            return flickrExportSession;
        }

        public IExportSession Create(IExportSession exportSession, IEnumerable<IExportItem> items)
        {
            return this.Create(items);
        }

        /// <summary>
        /// Update the settings according to a list of item.
        /// </summary>
        /// <param name="flickrExportSession">The exportSession to validate</param>
        private void ValidateSettings(FlickrExportSession flickrExportSession)
        {
            // Export original option cannot be checked if there is at least one raw in the ExportItems
            if (flickrExportSession.ExportItems.OfType<IPhotoUploadExportItem>().Any(x => x.IsRaw))
            {
                // A raw item cannot be sent as an original, so the option is cleared even when the
                // saved session had it set.
                flickrExportSession.ExportOriginalImages = false;
            }

            // Disable the dimension size limitation if necessary
            if (flickrExportSession.OutputSettings.OutputSizeUnit != ImageSizeUnit.Pixels)
            {
                flickrExportSession.OutputSettings.OutputSizeUnit = ImageSizeUnit.Pixels;
                // The width is forced only when the unit was not MaximumSize. A session already
                // using MaximumSize keeps its saved width.
                flickrExportSession.OutputSettings.OutputWidth = 1024; // change if a new size is needed
            }
        }
    }
}
