using System.ComponentModel.Composition;

using Solvanex.Search.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    /// <summary>
    /// Defines a <see cref="ISearchResultItemViewModelFactory" /> resolving <see cref="DatabaseDirectorySearchResultItemViewModel" /> instances.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DatabaseDirectorySearchResultItemViewModelFactory : ISearchResultItemViewModelFactory, ISharedModule
    {
        #region Fields

        private readonly IImportPluginsManager pluginsManager;
        /// <summary>
        /// Resolved by the MEF contract name "FileSystemPlugin", which must match the name of the
        /// plugin's export.
        /// </summary>
        private readonly IImportPlugin fileSystemImportPlugin;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDirectorySearchResultItemViewModelFactory" /> class.
        /// </summary>
        /// <param name="pluginsManager">An <see cref="IImportPluginsManager" />.</param>
        /// <param name="fileSystemImportPlugin">The file system <see cref="IImportPlugin" />.</param>
        [ImportingConstructor]
        public DatabaseDirectorySearchResultItemViewModelFactory([NotNull] IImportPluginsManager pluginsManager,
            [NotNull, Import("FileSystemPlugin")] IImportPlugin fileSystemImportPlugin)
        {
            this.pluginsManager = pluginsManager;
            this.fileSystemImportPlugin = fileSystemImportPlugin;
        }

        #endregion

        #region ISearchResultItemViewModelFactory Members

        /// <summary>
        /// Creates a new <see cref="ISearchResultItemViewModel" /> instance representing the <paramref name=
        /// "resultItem" /> as a view model.
        /// </summary>
        /// <param name="resultItem">The search result item to represent.</param>
        public ISearchResultItemViewModel Create(ISearchResultItem resultItem)
        {
            // Result items of any other type get null.
            DatabaseDirectorySearchResultItem databaseDirectoryResultItem = resultItem as DatabaseDirectorySearchResultItem;

            // Folders whose volume is reachable but which no longer exist are not shown.
            // NotConnected and Timeout items still get a view model.
            if (databaseDirectoryResultItem != null && databaseDirectoryResultItem.Availability != DatabaseDirectoryAvailability.NotFound)
            {
                return new DatabaseDirectorySearchResultItemViewModel(databaseDirectoryResultItem, pluginsManager, fileSystemImportPlugin);
            }

            return null;
        }

        #endregion
    }
}
