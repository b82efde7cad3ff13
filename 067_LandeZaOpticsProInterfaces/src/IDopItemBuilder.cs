namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;
    using System.Collections.Generic;

    /// <summary>
    /// Exported builder that turns an IDopUri into items and hands out new numeric item ids,
    /// inheriting Prefix from IDopBuilder.
    /// </summary>
    [ExportModuleType]
    public interface IDopItemBuilder : ISharedModule, IDopBuilder
    {
        #region Public method

        IEnumerable<IDopItem> BuildItems(IDopUri itemsUri);

        long GetNewItemId();

        #endregion Public method
    }
}
