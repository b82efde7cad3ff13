/*
 * Handles a drop of image file paths. CanExecute enables the command only when the checker finds
 * that the supported image files in the drop data all lie in one folder. Execute turns every
 * dropped path into items through the item factory. It then points the file-system import plugin's
 * list at the folder of the first item and selects the created items in the film strip. The list
 * is switched before the film-strip selection is made.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensions;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Commands
{ 
    [ExportModuleTypeAttribute("SelectImagesFromPathesCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SelectImagesFromPathesCommand : ImportPluginCommand
    {
        private readonly IImportPluginsManager importPluginsManager;
        private readonly IDopItemFactory dopItemFactory;
        /// <summary>
        /// This plugin is resolved by the "FileSystemPlugin" contract name. The URI it builds for a
        /// folder is what the import plugins manager is told to list.
        /// </summary>
        private readonly IImportPlugin fileSystemImportPlugin;
        private readonly ICommandDataChecker commandDataChecker;
        private readonly IFilmStripImagesSelector filmStripImagesSelector;

        [ImportingConstructor]
        internal SelectImagesFromPathesCommand([NotNull] IImportPluginsManager importPluginsManager,
                                               [NotNull] IDopItemFactory dopItemFactory,
                                               [Import("FileSystemPlugin", typeof(IImportPlugin))] [NotNull] IImportPlugin plugin,
                                               [NotNull] ICommandDataChecker commandDataChecker,
                                               [NotNull] IFilmStripImagesSelector filmStripImagesSelector)
        {
            this.importPluginsManager = importPluginsManager;
            this.dopItemFactory = dopItemFactory;
            this.fileSystemImportPlugin = plugin;
            this.commandDataChecker = commandDataChecker;
            this.filmStripImagesSelector = filmStripImagesSelector;
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // The "as" cast yields null for any parameter that is not IDropCommandData, and that
            // null is what the checker receives.
            var files = commandDataChecker.GetSupportedImageFiles(e.Parameter as IDropCommandData);
            e.CanExecute = commandDataChecker.AreFilesFromSameFolder(files);
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var dropdownData = e.Parameter as IDropCommandData;

            if (dropdownData != null)
            {
                var dropData = dropdownData.ToDropData();
                var itemsToSelect = CreateItems(dropData);

                if (itemsToSelect != null)
                {
                    // The folder is taken from the first created item alone. Its Source is cast to
                    // IDopFileSource, so that item must be file-backed. CanExecute has already
                    // required the supported files to share one folder.
                    var parentFolderPath = Path.GetDirectoryName(((IDopFileSource)itemsToSelect.First().Source).FullPath);

                    var uri = fileSystemImportPlugin.BuildUri(parentFolderPath);
                    importPluginsManager.SetList(fileSystemImportPlugin, uri);

                    filmStripImagesSelector.SelectItems(itemsToSelect);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no drop data or when its Data is not a sequence of strings.
        /// Otherwise each path becomes a "dopinputitem" URI with the query mode=file. The factory
        /// may yield several items per path, and SelectMany flattens them. ToList builds the list
        /// once, so calling First and SelectItems later does not call the factory again.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IDopItem> CreateItems(IDropData dropData)
        {
            if (dropData != null)
            {
                var paths = dropData.Data as System.Collections.Generic.IEnumerable<string>;
                if (paths != null)
                {
                    return paths.SelectMany(file => dopItemFactory.CreateDopItems(new DopUri("dopinputitem", file, new DopUriQuery("mode", "file")))).ToList();
                }
            }

            return null;
        }
    }
}
