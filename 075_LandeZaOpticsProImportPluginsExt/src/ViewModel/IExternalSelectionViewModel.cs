/*
 * Describes one shown external selection: its model, image count, selection state, date and time
 * text, icon, source application and deletion.
 */
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel
{
    public interface IExternalSelectionViewModel
    {
        long Id { get; }
        IExternalSelection DopList { get; }
        int NumberOfImages { get; }
        bool IsSelected { get; set; }
        string Date { get; }
        string FullDate { get; }
        string Time { get; }
        ImageSource Icon { get; }
        string SourceApplicationName { get; }

        void Delete();
    }
}
