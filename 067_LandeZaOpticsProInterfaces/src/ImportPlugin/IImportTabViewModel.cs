/*
 * Shared module that holds the import tab's visibility as a read-write flag.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IImportTabViewModel : ISharedModule {
        bool IsVisible { get; set; }
    }
}
