/*
 * Registers the search feature as a shared import plugin whose only working role is to host the
 * search view. The constructor binds the view to the injected view model and builds a header with
 * one button for the imported indexing-options command. Properties return fixed values, and the
 * URI, list and history operations throw NotSupportedException. The one active action,
 * BringSelectionIntoCenter, is passed on to the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using LandeZa.OpticsPro.ImportPlugins.Search.View;
using LandeZa.OpticsPro.ImportPlugins.Search.ViewModels;
using LandeZa.OpticsPro.ImportPlugins.Search.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.Search.Plugin
{
    using ImportHistoryItem = LandeZa.OpticsPro.PluginBase.Import.ImportHistoryItem;

    /// <summary>
    /// The export name "SearchPlugin" is the contract the Ctrl+F command imports.
    /// CreationPolicy.Shared means the command and the host get the same instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType("SearchPlugin", typeof(IImportPlugin))]
    internal class SearchPlugin : IImportPlugin
    {
        private readonly ISearchViewModel searchViewModel;
        private readonly SearchView searchView;

        [ImportingConstructor]
        public SearchPlugin([NotNull] ISearchViewModel searchViewModel,
            [Import("OpenWindowsSearchIndexingOptionsCommand")] IBaseCommand openWindowsSearchIndexingOptionsCommand)
        {
            this.searchViewModel = searchViewModel;

            var openIndexCommand = new ButtonHeaderCommandDescriptor(Resources.OpenIndexCommandLabel, openWindowsSearchIndexingOptionsCommand, null);

            // History stays empty for the life of the instance, because AddToHistory throws
            // instead of appending.
            History = Enumerable.Empty<ImportHistoryItem>();

            HeaderDescriptor = new HeaderDescriptor(Resources.DisplayName, openIndexCommand);
                
            // The view is built once here, and View returns that same control each time, bound to
            // the same view model.
            searchView = new SearchView { DataContext = searchViewModel };
        }

        public event PluginListChangedHandler PluginListChanged;

        public event Action<IImportPlugin> VisibilityChanged;

        public bool IsVisible
        {
            get { return true; }
        }

        public IEnumerable<IImportHistoryItem> History { get; private set; }

        public ImageSource Icon
        {
            get { return null; }
        }

        public string Name
        {
            get { return "SearchPlugin"; }
        }

        public uint Order
        {
            get { return 1u; }
        }

        public IHeaderDescriptor HeaderDescriptor { get; private set; }

        public Control View
        {
            get { return searchView; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Callers that build URIs or lists across plugins must not call these members on this
        /// plugin, because each one throws NotSupportedException.
        /// </summary>
        public IDopUri BuildUri(string source)
        {
            throw new NotSupportedException();
        }

        public IDopList BuildCurrentList()
        {
            throw new NotSupportedException();
        }

        public void AddToHistory(IDopUri uri, string name)
        {
            throw new NotSupportedException();
        }

        public void ClearSelection()
        {
        }

        public bool BringSelectionIntoCenter()
        {
            // Returns the view's result, which is always true.
            return searchView.BringSelectionIntoCenter();
        }

        public void Restore(bool isSelectedPlugin)
        {
        }

        public IDopList BuildListFromUri(IDopUri uri)
        {
            throw new NotSupportedException();
        }
    }
}
