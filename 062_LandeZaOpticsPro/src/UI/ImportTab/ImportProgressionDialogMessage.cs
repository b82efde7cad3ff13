using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.UI.ImportTab
{
    /// <summary>
    /// Asks the import tab to show (Show true, with the progression view model as the dialog's data
    /// context) or to close (Show false) the import progression dialog.
    /// </summary>
    public class ImportProgressionDialogMessage : MessageBase
    {
        public ImportProgressionDialogMessage(bool show, object viewModel = null)
        {
            Show = show;
            ViewModel = viewModel;
        }

        public bool Show { get; private set; }

        public object ViewModel { get; private set; }
    }
}
