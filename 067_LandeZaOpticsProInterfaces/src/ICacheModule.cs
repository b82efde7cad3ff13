/*
 * Exported shared module contract for a cache. It reports its current size in bytes as an unsigned
 * 64-bit value and has separate Initialize and Clear calls.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface ICacheModule : ISharedModule
    {
        #region Properties

        /// <summary>
        /// Gets the current cache size in bytes.
        /// </summary>
        ulong CurrentCacheSize { get; }

        #endregion Properties


        #region Public Methods

        void Initialize();

        void Clear();

        #endregion Public Methods
    }
}
