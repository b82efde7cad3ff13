/*
 * Item list that exposes a watcher for observing its changes.
 */
namespace LandeZa.OpticsPro.Interfaces.Lists {
    public interface IMonitorableDopList : IDopList {
        IDopListWatcher Watcher { get; }
    }
}
