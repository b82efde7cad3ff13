namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;

    [ExportModuleType]
    public interface IDopListFactory : ISharedModule
    {
        #region Public Build Methods

        /// <summary>
        /// Picks the matching builder for listUri.
        /// </summary>
        IDopList CreateDopList(IDopUri listUri, IDopListDescription description);

        /// <summary>
        /// Gets if a DopList referenced by its Uri exists.
        /// </summary>
        /// <param name="listUri"></param>
        /// <returns></returns>
        bool DopListExists(IDopUri listUri);

        #endregion Public Build Methods
    }
}
