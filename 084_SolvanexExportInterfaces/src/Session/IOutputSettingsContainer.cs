/*
 * Holds file output settings in an observable collection, so bindings and subscribers see
 * additions and removals.
 */
using System.Collections.ObjectModel;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace Solvanex.Export.Interfaces.Session
{
    public interface IOutputSettingsContainer
    {
        ObservableCollection<IFileOutputSettings> OutputSettingsCollection { get; }
    }
}
