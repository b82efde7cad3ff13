/*
 * Builds a preview source from a file path, a cafId string and a SourceMode that picks original or
 * screennail data.
 */
namespace Solvanex.Preview.Interfaces.Factories
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType(ModuleAccessType.Private)]
    [Shared]
    public interface IPreviewSourceFactory : ISharedModule
    {
        IPreviewSource Create(string filePath, string cafId, SourceMode mode);
    }
}
