/*
 * Holds the state of an Open With session: the items, the target application, whether originals
 * are exported unprocessed, and one file output setting. Application, ExportOriginalImages and
 * OutputSettings are data members and survive serialization, while Items is not. Each assignment
 * to OutputSettings replaces OutputSettingsCollection with a new one-element collection holding
 * that setting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.OutputSettings;

using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Session;

namespace LandeZa.OpticsPro.Export.OpenWith.Session
{
    /// <summary>
    /// Represents an Open With export session.
    /// </summary>
    [DataContract]
    [KnownType(typeof(LandeZa.OpticsPro.DopCommon.Application))]
    public abstract class OpenWithSessionBase<TItem> : IOpenWithSessionBase<TItem>, IExportSession, IOutputSettingsContainer
        where TItem : class, IOpenWithItem
    {
        /// <summary>
        /// Backing field, so the setter can rebuild OutputSettingsCollection on each assignment.
        /// </summary>
        private IFileOutputSettings outputSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWithSessionBase{TItem}" /> class.
        /// </summary>
        /// <param name="openWithItems">The items to export.</param>
        protected OpenWithSessionBase(IEnumerable<TItem> openWithItems)
        {
            // Null items are rejected; an empty sequence is accepted.
            if (openWithItems == null)
            {
                throw new ArgumentNullException("openWithItems");
            }
            Items = openWithItems;

            // Default values:
            ExportOriginalImages = false;
            // Defaults to JPEG output with the suffix _LandeZa, the raw suffix _raw, an empty RGB
            // suffix and no overwriting. Assigning through the property also fills
            // OutputSettingsCollection.
            OutputSettings = new FileOutputSettings
            {
                FormatType = OutputFormatType.Jpeg,
                Suffix = "_LandeZa",
                RawSuffix = "_raw",
                RgbSuffix = string.Empty,
                OverwriteOutputFile = false,
            };
        }

        /// <inheritdoc/>
        public ObservableCollection<IFileOutputSettings> OutputSettingsCollection { get; private set; }

        /// <inheritdoc/>
        public IEnumerable<IExportItem> ExportItems
        {
            get
            {
                // Returns the same sequence as Items, so reassigning Items also changes
                // ExportItems.
                return Items;
            }
        }

        /// <inheritdoc/>
        public IEnumerable<TItem> Items { get; set; }

        /// <inheritdoc/>
        [DataMember]
        public LandeZa.OpticsPro.Interfaces.IApplication Application { get; set; }

        /// <inheritdoc/>
        [DataMember]
        public bool ExportOriginalImages { get; set; }

        /// <inheritdoc/>
        [DataMember]
        public IFileOutputSettings OutputSettings
        {
            get
            {
                return outputSettings;
            }
            set
            {
                outputSettings = value;
                this.OutputSettingsCollection = new ObservableCollection<IFileOutputSettings>(
                    new IFileOutputSettings[] { outputSettings });
            }
        }
    }
}
