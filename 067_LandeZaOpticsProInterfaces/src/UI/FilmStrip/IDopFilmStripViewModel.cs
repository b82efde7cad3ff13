namespace LandeZa.OpticsPro.Interfaces.UI.FilmStrip
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System;

    /// <summary>
    /// Shared filmstrip view model; its PropertyChanged event lets views bind to its properties.
    /// </summary>
    [ExportModuleType]
    public interface IDopFilmStripViewModel : ISharedModule
    {
        /// <summary>
        /// Event raised when the property of the view model changed.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event raised when an item is added to the filmstrip view.
        /// </summary>
        event Action<IDopItem> ViewItemAdded;

        /// <summary>
        /// Gets the collection view used by the filmstrip.
        /// </summary>
        IDopListCollectionView View { get; }

        /// <summary>
        /// Gets a value indicating whether the filmstrip has selected items.
        /// </summary>
        bool HasSelectedItems { get; }

        /// <summary>
        /// Gets a value indicating whether there are more than one selected items in the filmstrip.
        /// </summary>
        bool HasMultipleSelectedItems { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the filmstrip window is floating or docked.
        /// </summary>
        bool IsFloating { get; set; }

        /// <summary>
        /// Get the number of thumbnails fully visible in the filmstrip
        /// </summary>
        int VisibleItemCount { get; }

        /// <summary>
        /// Bring the specified item in the field of view of the filmstrip.
        /// </summary>
        /// <param name="item">Item to bring into view.</param>
        void BringToView(IDopItem item);

        /// <summary>
        /// Scrolls to the primary item of the current selection; nothing to show when
        /// HasSelectedItems is false.
        /// </summary>
        void ScrollToPrimarySelectedItem();
    }
}
