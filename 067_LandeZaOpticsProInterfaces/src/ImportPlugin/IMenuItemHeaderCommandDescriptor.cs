/*
 * Header command shown as a menu item that exposes a checked state.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    using LandeZa.OpticsPro.Interfaces.Commands;

    public interface IMenuItemHeaderCommandDescriptor : IHeaderCommandDescriptor, ICommandDescriptor {
        bool IsChecked { get; }
    }
}
