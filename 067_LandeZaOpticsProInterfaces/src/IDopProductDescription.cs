namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility.Attributes;
    using System;

    /// <summary>
    /// Exported shared module supplying the company and product naming strings in several forms for
    /// display, registry and internal use.
    /// </summary>
    [ExportModuleType]
    public interface IDopProductDescription : PelveNex.Extensibility.ISharedModule
    {
        #region Properties

        string CompanyName { get; }

        string CompanyNameLegacy { get; }

        string CompanyNameRegistry { get; }

        /// <summary>
        /// ProductVersion is the only typed Version here; every other version member is a string.
        /// </summary>
        Version ProductVersion { get; }

        string ProductName { get; }

        string ProductMajorVersion { get; }

        string ProductNameAndMajorVersion { get; }

        string ProductNameAndDisplayVersion { get; }

        string ProductFullVersion { get; }

        string ProductDisplayVersion { get; }

        string ProductNameAndInternalVersion { get; }

        #endregion Properties
    }
}
