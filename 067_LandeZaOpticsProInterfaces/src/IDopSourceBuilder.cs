namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;
    using System.Collections.Generic;

    /// <summary>
    /// Exported builder that turns one IDopUri into sources, with Prefix inherited from
    /// IDopBuilder.
    /// </summary>
    [ExportModuleType]
    public interface IDopSourceBuilder : ISharedModule, IDopBuilder
    {
        #region Methods
        IEnumerable<IDopSource> BuildDopSources(IDopUri sourcePath);
        #endregion
    }
}
