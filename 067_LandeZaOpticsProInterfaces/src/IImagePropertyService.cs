/*
 * Service with Show and Hide; Show's item defaults to null, so Show() is a valid call.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IImagePropertyService : IService
    {
        void Show(IDopItem item = null);

        void Hide();
    }
}
