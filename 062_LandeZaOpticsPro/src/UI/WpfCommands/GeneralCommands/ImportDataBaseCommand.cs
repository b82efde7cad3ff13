using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Imports the catalog of an older version into the current database: the user picks a file of
    /// one of the registered importers (one filter entry per importer, opening where the importer
    /// expects its catalog), and the database service runs that importer.
    /// </summary>
    [ExportModuleType("ImportDataBaseCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImportDataBaseCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopDatabaseService dopDatabaseService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopDatabaseService>();
            IDbImporterDescriptor[] importers = dopDatabaseService.ImportersDescriptors.ToArray();
            if (importers.Length == 0)
                return;

            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = string.Join("|", importers.Select(d =>
            {
                string patterns = string.Join(";", d.SupportedExtensions.Select(ext => "*." + ext));
                return string.Format("{0} ({1})|{1}", d.Name, patterns);
            }));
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

            // FilterIndex is 1-based and follows the order of the importers.
            IDbImporterDescriptor importer = importers[System.Math.Max(0, System.Math.Min(importers.Length - 1, openFileDialog.FilterIndex - 1))];
            dopDatabaseService.ImportDatabase(openFileDialog.FileName, importer);
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IDopDatabaseService dopDatabaseService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopDatabaseService>();
            e.CanExecute = dopDatabaseService != null && dopDatabaseService.ImportersDescriptors.Any();
        }
    }
}
