/*
 * Defines the navigation directions, with Undefined as 0, and a shared module that checks whether
 * a direction is possible and navigates, both returning bool.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    public enum NavigationDirection
    {
        Undefined,
        First,
        Last,
        Next,
        Previous
    }

    [ExportModuleType]
    public interface INavigationService : ISharedModule
    {
        bool CanNavigate(NavigationDirection direction);

        bool Navigate(NavigationDirection direction);
    }
}
