/*
 * Replaces the current database with a backup file the user chooses, then restarts the
 * application. The flow stops at any step the user declines: first a Yes/No warning, then an open
 * dialog that allows one file of type opdb or opdb7. Before RestoreDatabase runs, the file must
 * pass TryGetDatabaseVersion and must not be the live database. Success shows a message and then
 * calls SaveSettingsAndRestart; every failure shows the same error box and the application keeps
 * running.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Properties;
using Solvanex.UI.DialogBox;
using PelveNex.UI;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("RestoreDataBaseCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RestoreDataBaseCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Any answer other than Yes, including closing the box, cancels before the file dialog
            // opens.
            if (LandeZaMessageBox.Show(Resources.DBImportWarningMsg, MainWindowServiceExtension.MainWindow(Services.Helper).Title,
                                   PelveNex.UI.LandeZaMessageBoxButton.YesNo,
                                   PelveNex.UI.LandeZaMessageBoxImage.Question, PelveNex.UI.LandeZaMessageBoxResult.Yes, PelveNex.UI.LandeZaMessageBoxResult.Ok,
                                   false) != PelveNex.UI.LandeZaMessageBoxResult.Yes)
                return;

            var openFileDialog = new OpenFileDialog();
            // Builds two filter entries, each a label and a pattern separated by a bar: the first
            // for opdb files, the second for opdb7 files.
            string filter = string.Format(
                "{0} (*.{1})|*.{1}|{2} (*.{3})|*.{3}",
                Resources.RestoreBaseFilterFmt, "opdb",
                Resources.RestoreBaseFilterv7Fmt, "opdb7");

            openFileDialog.Filter = filter;

            openFileDialog.RestoreDirectory = true;
            openFileDialog.Title = Resources.DatabaseImportDialogTitle;
            openFileDialog.Multiselect = false;

            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            string path = openFileDialog.FileName;
            if (!string.IsNullOrEmpty(path))
            {
                // The database service is fetched from the service locator at this point instead
                // of being injected through the constructor.
                IDopDatabaseService dopDatabaseService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopDatabaseService>();
                long restoredDbDbVersion;
                bool isPictureDatabase;
                // The restore is refused when the file's version cannot be read or when the path
                // equals the live database path. The comparison ignores case, so a path that
                // differs only in letter case counts as the same file. The version and picture
                // flag read here are not used further.
                if (!dopDatabaseService.TryGetDatabaseVersion(path, out restoredDbDbVersion, out isPictureDatabase) || string.Compare(path, dopDatabaseService.DatabaseFullPath, System.StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    LandeZaMessageBox.Show(Resources.DBImportFailed, MainWindowServiceExtension.MainWindow(Services.Helper).Title,
                                       PelveNex.UI.LandeZaMessageBoxButton.Ok,
                                       PelveNex.UI.LandeZaMessageBoxImage.Error, PelveNex.UI.LandeZaMessageBoxResult.Yes, PelveNex.UI.LandeZaMessageBoxResult.Ok,
                                       false);
                    return;
                }
                bool restoreSucceeded = dopDatabaseService.RestoreDatabase(path);

                if (restoreSucceeded)
                {
                    // The success text and the restart notice are joined with a newline into one
                    // box, shown before the restart call so the user sees it first.
                    string successMsg = Resources.DBImportSucceeded + "\n" + Resources.OpticsProWillBeRestarted;
                    LandeZaMessageBox.Show(successMsg, MainWindowServiceExtension.MainWindow(Services.Helper).Title,
                        PelveNex.UI.LandeZaMessageBoxButton.Ok,
                        PelveNex.UI.LandeZaMessageBoxImage.Information, PelveNex.UI.LandeZaMessageBoxResult.Yes, PelveNex.UI.LandeZaMessageBoxResult.Ok,
                        false);
                    ((App)System.Windows.Application.Current).SaveSettingsAndRestart(false);
                }
                else
                {
                    // A false result from RestoreDatabase shows the same failure text as a
                    // rejected file, and no restart follows.
                    LandeZaMessageBox.Show(Resources.DBImportFailed, MainWindowServiceExtension.MainWindow(Services.Helper).Title, 
                            PelveNex.UI.LandeZaMessageBoxButton.Ok,
                            PelveNex.UI.LandeZaMessageBoxImage.Error, PelveNex.UI.LandeZaMessageBoxResult.Yes, PelveNex.UI.LandeZaMessageBoxResult.Ok,
                            false);
                }
            }
        }
    }
}
