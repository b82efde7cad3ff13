namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Plugin
{
    using System;
    using System.Globalization;
    using System.Windows.Media;
    using LandeZa.OpticsPro.DataModels.Interfaces;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.ImportPlugin;
    using LandeZa.OpticsPro.PluginBase.Import;
    using PelveNex.Uri;
    using PostSharp.Patterns.Contracts;
    using ImportHistoryItem = LandeZa.OpticsPro.PluginBase.Import.ImportHistoryItem;

    /// <summary>
    /// Contains a description of an ExternalSelections that has been imported.
    /// </summary>
    internal class ExternalSelectionsImportHistoryItem : ImportHistoryItem
    {
        private readonly IExternalSelectionHandler externalSelectionsHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalSelectionsImportHistoryItem"/> class.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <param name="externalSelectionsHandler">The external selections handler (i.e. data model).</param>
        /// <param name="id">The Dop URI.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="timestamp">The timestamp.</param>
        public ExternalSelectionsImportHistoryItem(IImportPlugin plugin, [NotNull] IExternalSelectionHandler externalSelectionsHandler, IDopUri id, string displayName, DateTime timestamp)
            : base(plugin, id, displayName, timestamp)
        {
            this.externalSelectionsHandler = externalSelectionsHandler;
        }

        /// <summary>
        /// Gets an icon representing this item.
        /// </summary>
        /// <value>The icon</value>
        public override ImageSource Icon
        {
            get
            {
                // With no Uri, or no matching selection in the handler, the base icon is returned.
                if (this.Uri != null)
                {
                    var externalSelection = this.externalSelectionsHandler.GetExternalSelectionByUri(this.Uri);
                    if (externalSelection != null)
                    {
                        return externalSelection.Description.Icon;
                    }
                }

                return base.Icon;
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ExternalSelectionsImportHistoryItem"/> class from a setting.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <param name="externalSelectionsHandler">The external selections handler (i.e. data model).</param>
        /// <param name="setting">The setting.</param>
        public static IImportHistoryItem FromSetting(IImportPlugin plugin, IExternalSelectionHandler externalSelectionsHandler, string setting)
        {
            // The setting is expected as "uri;name;timestamp". A name may contain ';', so the
            // timestamp is the last field. With fewer than three fields, the components[2] access
            // throws and is caught below.
            var components = setting.Split(';');
            DateTime timestamp;
            try
            {
                // A failed TryParse does not throw. It leaves timestamp as DateTime.MinValue, so
                // UtcNow is used only when the third field is missing.
                DateTime.TryParse(
                    components[Math.Max(2, components.Length - 1)],
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal,
                    out timestamp);
                // This marks the result as UTC even when the text had no offset and the parse left
                // Kind unspecified.
                timestamp = DateTime.SpecifyKind(timestamp, DateTimeKind.Utc);
            }
            catch (Exception)
            {
                timestamp = DateTime.UtcNow;
            }

            return new ExternalSelectionsImportHistoryItem(plugin, externalSelectionsHandler, new DopUri(components[0]), string.Join(";", components, 1, Math.Max(1, components.Length - 2)), timestamp);
        }
    }
}
