/*
 * Event signature for plugin list changes, with the sender and the event arguments.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    public delegate void PluginListChangedHandler(object sender, PluginListChangedEventArgs args);
}
