namespace LandeZa.OpticsPro.Interfaces.UI.FilmStrip
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>
    /// Interface representing a collection view for items in a DopList
    /// </summary>
    public interface IDopListCollectionView : ICollectionView, IEnumerable, INotifyCollectionChanged
    {
        /// <summary>
        /// Event raised when an item is requested to be brought into view.
        /// </summary>
        event Action<object> BringItemToViewRequested;

        /// <summary>
        /// Event raised when an item is about to be removed.
        /// </summary>
        event Action ItemRemoving;

        /// <summary>
        /// Bring an object in the field of view of the list.
        /// </summary>
        /// <param name="item">Object to bring into view.</param>
        void BringItemToView(object item);

        /// <summary>
        /// Gets a value indicating whether the selected item is in transition state.
        /// </summary>
        bool IsCurrentMoving { get; }

        /// <summary>
        /// Gets a value indicating whether the collection is been refreshed.
        /// </summary>
        bool IsRefreshing { get; }
    }
}
