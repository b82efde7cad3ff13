/*
 * Defines a service contract with init, close-check and close calls, plus metadata carrying an
 * initialization order.
 */
namespace PelveNex.Extensibility
{
    public interface IService : ISharedModule, IModuleBase, IExtension
    {
        void InitService();
        bool CanCloseService();
        void CloseService();
    }

    public interface IServiceInitOrderMatadataView
    {
        /// <summary>
        /// Metadata without an InitOrder value falls back to 1000 through this default.
        /// </summary>
        [System.ComponentModel.DefaultValue(1000)]
        int InitOrder { get; }        
    }
}
