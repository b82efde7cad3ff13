/*
 * Exported shared module that turns a raw search hit into its view model.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Search.Interfaces
{
    [ExportModuleType]
    public interface ISearchResultItemViewModelFactory : ISharedModule
    {
        ISearchResultItemViewModel Create(ISearchResultItem resultItem);
    }
}
