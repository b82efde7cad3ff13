using System.ComponentModel.Composition;
using System.Windows.Input;

using Solvanex.Search.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Commands
{
    /// <summary>
    /// Represents a <see cref="IBaseCommand" /> to open Windows Search indexing options.
    /// </summary>
    [ExportModuleType("OpenWindowsSearchIndexingOptionsCommand", typeof(IBaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
    internal class OpenWindowsSearchIndexingOptionsCommand : ImportPluginCommand
    {
        #region Fields

        /// <summary>
        /// Resolved by the MEF contract name "IndexingOptionsUserHint"; the command adds no logic
        /// of its own and delegates entirely to this hint.
        /// </summary>
        private readonly ISearchUserHint openIndexingOptionsUserHint;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="OpenWindowsSearchIndexingOptionsCommand" /> instance.
        /// </summary>
        /// <param name="openIndexingOptionsUserHint">The <see cref="ISearchUserHint" /> to use to open indexing options.</param>
        [ImportingConstructor]
        public OpenWindowsSearchIndexingOptionsCommand([NotNull, Import("IndexingOptionsUserHint")] ISearchUserHint openIndexingOptionsUserHint)
        {
            this.openIndexingOptionsUserHint = openIndexingOptionsUserHint;
        }

        #endregion

        #region ImportPluginCommand

        /// <summary>
        /// The execution part of the command.
        /// </summary>
        /// <param name="sender">The object describing the source of the event.</param>
        /// <param name="e">Provides data for the <see cref="CommandBinding.Executed" /> event.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The bool returned by Execute is discarded, so reporting any failure is left to the
            // hint itself.
            openIndexingOptionsUserHint.Execute();
        }

        #endregion
    }
}
