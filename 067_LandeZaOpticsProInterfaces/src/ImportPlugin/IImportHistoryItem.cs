/*
 * One entry in an import history: display name, icon, owning plugin, timestamp and URI. Entries
 * are comparable for ordering, and ToSetting turns an entry into a string for settings storage.
 */
namespace LandeZa.OpticsPro.Interfaces.ImportPlugin {
    using System;
    using System.Windows.Media;
    using PelveNex.Uri;

    public interface IImportHistoryItem: IComparable {
        string DisplayName { get; }
        ImageSource Icon { get; }
        IImportPlugin Plugin { get; }
        DateTime Timestamp { get; }
        IDopUri Uri { get; }
        string ToSetting();
    }
}
