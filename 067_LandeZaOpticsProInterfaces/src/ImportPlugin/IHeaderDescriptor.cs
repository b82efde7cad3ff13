/*
 * Header shown for an import plugin: its display name and its attached command descriptor.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    public interface IHeaderDescriptor {
        string DisplayName { get; }
        IHeaderCommandDescriptor CommandDescriptor { get; }
    }
}
