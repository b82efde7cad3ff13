/*
 * Declares a read-only contract exposing a string key and an integer order.
 */
namespace LandeZa.OpticsPro.PluginBase.Plugin
{
    public interface IPluginName
    {
        string PluginKey { get; }
        int PluginOrder { get; }
    }
}
