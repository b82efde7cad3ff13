/*
 * Exports the current database to a file the user picks. MEF supplies the database service through
 * the importing constructor, and the shared creation policy reuses one instance per container.
 * Each run offers a save dialog with a dated backup name and the opdb extension. On a confirmed,
 * non-empty path it saves the database, writes the backup and reports success or failure in a
 * message box.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Properties;
using Solvanex.UI.DialogBox;
using PelveNex.UI;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Windows.Input;
using PelveNex.Extensibility;
using MessageBox = System.Windows.MessageBox;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("ExportDataBaseCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportDataBaseCommand : GeneralCommand
    {
        /// <summary>
        /// Set once in the constructor, which rejects null, so it is never null afterwards.
        /// </summary>
        private readonly IDopDatabaseService databaseService;

        [ImportingConstructor]
        public ExportDataBaseCommand(IDopDatabaseService databaseService)
        {
            if (databaseService == null)
                throw new ArgumentNullException("databaseService");

            this.databaseService = databaseService;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The suggested name joins Backup, the four-digit year, and the month and day padded
            // to two digits with underscores, so month 3 and day 7 appear as 03 and 07.
            var saveFileDialog = new SaveFileDialog
                                     {
                                         DefaultExt = "opdb",
                                         Filter = string.Format("{0} (*.{1})|*.{1}", Resources.DBMan_OpenDBFileFilterFmt, "opdb"),
                                         RestoreDirectory = true,
                                         Title = Resources.DatabaseExportDialogTitle,
                                         AddExtension = true,
                                         FileName = string.Format("Backup_{0:D4}_{1:D2}_{2:D2}", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day)
                                     };

            // Cancel or any result other than OK ends the command with nothing written.
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            string path = saveFileDialog.FileName;
            if (!string.IsNullOrEmpty(path))
            {
                // SaveDatabase runs before BackupDatabase, so the backup is taken after the save.
                databaseService.SaveDatabase();
                string resultMsg;
                // The text in resultMsg is not shown; only the returned boolean picks the message
                // and icon.
                bool succeeded = databaseService.BackupDatabase(path, out resultMsg, false, true);
                LandeZaMessageBox.Show(succeeded ? Resources.DBExportSucceeded : Resources.DBExportFailed,
                    MainWindowServiceExtension.MainWindow(Services.Helper).Title,
                    PelveNex.UI.LandeZaMessageBoxButton.Ok,
                    succeeded ? PelveNex.UI.LandeZaMessageBoxImage.Information : PelveNex.UI.LandeZaMessageBoxImage.Error, 
                    PelveNex.UI.LandeZaMessageBoxResult.Yes,
                    PelveNex.UI.LandeZaMessageBoxResult.Ok,
                    false);
            }
        }
    }
}
