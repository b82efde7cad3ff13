/*
 * Observable list of ExportedFile entries, held by ExportSession.Files.
 */
using System.Collections.ObjectModel;

namespace LandeZa.OpticsPro.Export
{
    public class ExportedList : ObservableCollection<ExportedFile>
    {
    }
}
