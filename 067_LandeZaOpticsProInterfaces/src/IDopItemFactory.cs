namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a service that can Create DopItems instances.
    /// </summary>
    [ExportModuleType]
    public interface IDopItemFactory : ISharedModule
    {
        #region Public Methods

        /// <summary>
        /// Creates items for a source URI; the result may be empty.
        /// </summary>
        IEnumerable<IDopItem> CreateDopItems(IDopUri sourceUri);

        #endregion Public Methods
    }
}
