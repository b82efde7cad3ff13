namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a service that can Create DopSources.
    /// </summary>
    [ExportModuleType]
    public interface IDopSourceFactory : ISharedModule
    {
        #region Methods

        /// <summary>
        /// Creates sources for a URI; the result may be empty.
        /// </summary>
        IEnumerable<IDopSource> CreateDopSources(IDopUri sourceUri);

        #endregion Methods
    }
}
