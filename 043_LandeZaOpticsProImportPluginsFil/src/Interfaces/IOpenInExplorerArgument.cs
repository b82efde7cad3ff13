/*
 * Contract for items that expose one read-only string Argument value.
 */
namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces
{
    public interface IOpenInExplorerArgument
    {
        string Argument { get; }
    }
}
