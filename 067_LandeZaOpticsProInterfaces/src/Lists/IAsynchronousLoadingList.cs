/*
 * A list whose items load asynchronously: LoadItems takes a cancellation token, and LoadingStatus
 * is None, Loading, Loaded or Error. The LoadingStatusChanged handler receives the list itself, so
 * it can read the new status directly.
 */
namespace LandeZa.OpticsPro.Interfaces.Lists {
    using System.Threading;

    public delegate void LoadingStatusChangedEventHandler(IAsynchronousLoadingList list);

    public enum ListLoadingStatus {
        None,
        Loading,
        Loaded,
        Error
    }

    public interface IAsynchronousLoadingList {
        event LoadingStatusChangedEventHandler LoadingStatusChanged;
        ListLoadingStatus LoadingStatus { get; set; }
        void LoadItems(CancellationToken cancellationToken);
    }
}
