using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.CafManagement
{
    /// <summary>
    /// Registers the installed CAF files at start and downloads the newer revisions of the
    /// out-of-date ones.
    /// </summary>
    [ExportModuleType]
    public interface ICafsUpdaterService : IService, ISharedModule
    {
    }
}
