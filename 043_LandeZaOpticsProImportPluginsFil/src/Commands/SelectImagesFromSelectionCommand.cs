/*
 * Re-shows the currently selected items inside the file-system import view. Both CanExecute and
 * Execute read the selection manager, not the command parameter, through GetItemsToSelect. That
 * method copies the selection and moves the primary selected item to the front, so the folder used
 * comes from that item. Execute points the file-system plugin's list at that folder and then
 * selects the same items in the film strip. The command stays disabled while the current list is a
 * directory list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Commands
{

    [ExportModuleType("SelectImagesFromSelectionCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SelectImagesFromSelectionCommand : ImportPluginCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly IImportPluginsManager importPluginsManager;
        private readonly IImportPlugin fileSystemImportPlugin;
        private readonly IFilmStripImagesSelector filmStripImagesSelector;

        [ImportingConstructor]
        internal SelectImagesFromSelectionCommand(IDopSelectionManager selectionManager,
                                                  IImportPluginsManager importPluginsManager,
                                                  [Import("FileSystemPlugin", typeof(IImportPlugin))]IImportPlugin plugin,
                                                  IFilmStripImagesSelector filmStripImagesSelector)
        {
            if (selectionManager == null) { throw new ArgumentNullException("selectionManager"); }
            if (importPluginsManager  == null) { throw new ArgumentNullException("importPluginsManager"); }
            if (plugin == null) { throw new ArgumentNullException("plugin"); }
            if (filmStripImagesSelector == null) { throw new ArgumentNullException("filmStripImagesSelector"); }

            this.selectionManager = selectionManager;
            this.importPluginsManager = importPluginsManager;
            this.fileSystemImportPlugin = plugin;
            this.filmStripImagesSelector = filmStripImagesSelector;
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts as disabled, so every path that skips the checks below leaves the command
            // unavailable.
            e.CanExecute = false;

            if (!(selectionManager.CurrentList is IDopDirectoryList))
            {
                var sources = GetItemsToSelect(e.Parameter)
                    .Select(item => item.Source)
                    .OfType<IDopFileSource>()
                    .ToList();

                if (sources.Any())
                {
                    // At least one source must lack the FileNotFound flag. A null reason counts as
                    // usable, and so does a reason that carries other flags without FileNotFound.
                    // If every source has FileNotFound set, the command stays disabled.
                    if (sources.Any(source => source.CannotProcessReason == null || (source.CannotProcessReason.Value & CannotProcessReason.FileNotFound) != CannotProcessReason.FileNotFound))
                    {
                        // Folders are compared case-insensitively. For example, C:\Photos\a.jpg
                        // and c:\photos\b.jpg share a folder, so the command is enabled. Adding
                        // C:\Photos\Sub\c.jpg gives the folder C:\Photos\Sub, which differs, so
                        // the command is disabled.
                        var folderPath = Path.GetDirectoryName(sources.First().FullPath);
                        e.CanExecute = sources.All(source => string.Equals(Path.GetDirectoryName(source.FullPath), folderPath, StringComparison.InvariantCultureIgnoreCase));
                    }
                }
            }
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var itemsToSelect = GetItemsToSelect(e.Parameter);

            // The folder comes from the first file source after the primary item has been moved to
            // the front. First throws when no file source exists, and CanExecute enables the
            // command only when at least one does.
            var parentFolderPath = Path.GetDirectoryName(itemsToSelect.Select(item => item.Source).OfType<IDopFileSource>().First().FullPath);

            var uri = fileSystemImportPlugin.BuildUri(parentFolderPath);
            importPluginsManager.SetList(fileSystemImportPlugin, uri);

            filmStripImagesSelector.SelectItems(itemsToSelect);
        }

        protected IEnumerable<IDopItem> GetItemsToSelect(object parameter)
        {
            //command data are ignored to avoid the case when the primary item has been removed from the selection just before
            //executing this command. In this case, the primary item must be added again to the selection

            var itemsToSelect = selectionManager.SelectedItems.ToList();
            // Remove does nothing when the primary item is absent. In either case, Insert places
            // that item first, and it appears exactly once.
            if (selectionManager.PrimarySelectedItem != null)
            {
                    itemsToSelect.Remove(selectionManager.PrimarySelectedItem);
                    itemsToSelect.Insert(0, selectionManager.PrimarySelectedItem);
            }
            return itemsToSelect;
        } 
    }
}
