using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using Solvanex.UI.DialogBox;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Imports the catalog of an older version into the current database: the user picks a file of
    /// one of the registered importers (one filter per importer, opening where the importer
    /// expects its catalog), and the database service runs that importer on a worker thread while
    /// its progress dialog is up; then the program restarts, as after a restore.
    /// </summary>
    [ExportModuleType("ImportDataBaseCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImportDataBaseCommand : GeneralCommand
    {
        private ImportDatabaseProgressDialog progressDialog;

        [ImportingConstructor]
        public ImportDataBaseCommand(IDopDatabaseService databaseService)
        {
            databaseService.ImportDatabaseStarted += OnImportDatabaseStarted;
            databaseService.ImportDatabaseFinished += OnImportDatabaseFinished;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopDatabaseService dopDatabaseService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopDatabaseService>();
            IDbImporterDescriptor[] importers = dopDatabaseService.ImportersDescriptors.ToArray();
            if (importers.Length == 0)
                return;

            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Filter(importers);
            string hint = importers[0].HintFilePath;
            if (!string.IsNullOrEmpty(hint) && Directory.Exists(Path.GetDirectoryName(hint)))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(hint);
                openFileDialog.FileName = Path.GetFileName(hint);
            }
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Title = Resources.DatabaseImportDialogTitle;
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(openFileDialog.FileName))
                return;

            // FilterIndex is 1-based over the entries, which follow the order of the importers
            // (each importer's Name holds one or more).
            int entry = openFileDialog.FilterIndex;
            IDbImporterDescriptor importer = importers.FirstOrDefault(d => (entry -= d.Name.Split('|').Length / 2) <= 0) ?? importers.Last();
            string fileName = openFileDialog.FileName;
            Task.Factory.StartNew(() => dopDatabaseService.ImportDatabase(fileName, importer));
        }

        /// <summary>The dialog's filter: each importer's Name is a whole filter of its own.</summary>
        public static string Filter(IEnumerable<IDbImporterDescriptor> importers)
        {
            return string.Join("|", importers.Select(d => d.Name));
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IDopDatabaseService dopDatabaseService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopDatabaseService>();
            e.CanExecute = dopDatabaseService != null && dopDatabaseService.ImportersDescriptors.Any();
        }

        private void OnImportDatabaseStarted(IDbImporterProgression progression)
        {
            // Modal on the main thread until the import ends; its Cancel asks the importer to stop.
            DispatcherHelper.Instance.DispatchAsync(() =>
            {
                progressDialog = new ImportDatabaseProgressDialog { DataContext = new DbImporterProgressionViewModel(progression), Owner = System.Windows.Application.Current.MainWindow };
                progressDialog.ShowDialog();
            }, DispatcherPriority.Normal, true);
        }

        private void OnImportDatabaseFinished(IDbImporterProgression progression)
        {
            // Queued after the opening of the dialog, so it runs once the dialog is up.
            DispatcherHelper.Instance.DispatchAsync(() =>
            {
                progressDialog.DialogResult = true;
                ((DbImporterProgressionViewModel)progressDialog.DataContext).Cleanup();
                bool succeeded = !progression.Errors.Any();
                LandeZaMessageBox.Show(succeeded ? Resources.ImportDatabase_Success : Resources.ImportDatabase_Failure + "\n" + string.Join("\n", progression.Errors.Select(x => x.Message)),
                    MainWindowServiceExtension.MainWindow(Services.Helper).Title,
                    PelveNex.UI.LandeZaMessageBoxButton.Ok,
                    succeeded ? PelveNex.UI.LandeZaMessageBoxImage.Information : PelveNex.UI.LandeZaMessageBoxImage.Error,
                    PelveNex.UI.LandeZaMessageBoxResult.Yes, PelveNex.UI.LandeZaMessageBoxResult.Ok,
                    false);
                // Once past the file check the import closed the catalogue (a failed one may leave
                // its temporary copy open): the program starts again on the catalogue its settings
                // name, the imported one after a success.
                ((App)System.Windows.Application.Current).SaveSettingsAndRestart(false);
            }, DispatcherPriority.Normal, true);
        }
    }
}
