namespace LandeZa.OpticsPro.Interfaces
{
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using PelveNex.Uri;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Input item that extends IDopItem with a processing choice, the output items made from it,
    /// virtual copy support, and a nullable reason it cannot be processed.
    /// </summary>
    public interface IDopInputItem : IDopItem, LandeZa.OpticsPro.Interfaces.Thumbnail.IHasThumbnail, INotifyPropertyChanged
    {
        #region Properties

        ShouldProcess ShouldProcess { get; set; }

        IEnumerable<IDopOutputItem> OutputItems { get; }

        int VirtualCopyIndex { get; }

        bool HasSiblings { get; }

        CannotProcessReason? CannotProcessReason { get; }

        #endregion Properties

        #region Public Method

        /// <summary>
        /// Output items are added one at a time and read back through OutputItems.
        /// </summary>
        void AddOutputItem(IDopOutputItem outputItem);

        IDopInputItem CreateVirtualCopy();

        #endregion Public Method
    }
}
