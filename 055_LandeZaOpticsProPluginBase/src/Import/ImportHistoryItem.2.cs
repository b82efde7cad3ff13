using System;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    /// <summary>
    /// Describes an element of the history list.
    /// </summary>
    public class ImportHistoryItem : IHistoryItemDescriptor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plugin">Description of the plugin who performed the importation.</param>
        /// <param name="uri">URI related to the desired resource</param>
        /// <param name="label">Label of the leaf</param>
        /// <param name="deletionDate">Date of deletion of the leaf</param>
        public ImportHistoryItem(IImportPlugin plugin, [NotNull] IDopUri uri, string label, DateTime deletionDate)
        {
            this.ImportPlugin = plugin;
            this.Uri = uri;
            this.Label = label;
            this.DeletionDate = deletionDate;
        }

        /// <summary>
        /// Gets the plugin.
        /// </summary>
        public IImportPlugin ImportPlugin { get; private set; }

        /// <summary>
        /// Gets the URI.
        /// </summary>
        public IDopUri Uri { get; private set; }

        /// <summary>
        /// Gets the label.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Gets the deletion date.
        /// </summary>
        public DateTime DeletionDate { get; private set; }

        #region Equals

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:System.Object" />.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with the current <see cref="T:System.Object" />.</param>
        public override bool Equals(object obj)
        {
            ImportHistoryItem item = obj as ImportHistoryItem;
            // Items are equal when their URIs match, whatever the plugin, label or deletion date,
            // so duplicates in the history are found by URI alone.
            return item!=null && object.Equals(this.Uri, item.Uri);
        }
        
        /// <summary>
        /// GetHashCode is not overridden, so equal items need not hash alike in dictionaries or
        /// sets.
        /// </summary>
        public static bool operator ==(ImportHistoryItem item1, ImportHistoryItem item2)
        {
            // object.Equals is used instead of == so the null check does not call this operator
            // again and recurse.
            if (object.Equals(item1, null))
                return object.Equals(item2, null);

            // item1 is known to be non-null here; a null item2 makes Equals return false.
            return item1.Equals(item2);
        }

        public static bool operator !=(ImportHistoryItem item1, ImportHistoryItem item2)
        {
 	         // Defined through == so the two operators always give opposite answers.
 	         return !(item1==item2);
        }

        #endregion
    }
}
