/*
 * Backs the context menu for one item. It exposes the item, its rating, export commands, recent
 * projects, presets and menu headers computed from the current selection. The list properties
 * build a new collection on every read, so they reflect state at the moment the binding reads
 * them. The constructor subscribes to the item's PropertyChanged and to the static external editor
 * list. Cleanup removes both handlers; until it runs, the static list keeps this instance
 * reachable.
 */
namespace LandeZa.OpticsPro.UI
{
    using Solvanex.Export;
    using Solvanex.Mvvm.Commands;
    using LandeZa.OpticsPro.Export;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.ImportPlugin;
    using LandeZa.OpticsPro.Interfaces.UI.Presets;
    using LandeZa.OpticsPro.Properties;
    using LandeZa.OpticsPro.UI.Commands.ImageCommands;
    using LandeZa.OpticsPro.UI.FilmStrip;
    using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.Extensions;
    using PelveNex.Interfaces;
    using PelveNex.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using PostSharp.Patterns.Contracts;
    using System.Collections.ObjectModel;
    using Solvanex.UI.Commands;

    public class DopItemContextMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Number of history entries requested for RecentProjects.
        /// </summary>
        internal const int MaxRecentProjects = 5;

        private readonly IDopSelectionManager selectionManager;
        private readonly IImportPluginsManager pluginManager;
        private readonly ExportStatusViewModel exportStatusViewModel;
        private readonly RatingViewModel ratingViewModel;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly DopItemContextMenuOrigin origin;
        private readonly IPresetsContainer presetsContainer;
        /// <summary>
        /// Set by BindMenuItems after a successful binding, so later invocations do nothing.
        /// </summary>
        private bool isBound;

        internal DopItemContextMenuViewModel(
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] IImportPluginsManager pluginManager,
            [NotNull] IExportCommandsViewModel exportCommandsProvider,
            [NotNull] ExportStatusViewModel exportStatusViewModel,
            [NotNull] RatingViewModel ratingViewModel,
            [NotNull] IDispatcherHelper dispatcherHelper,
            [NotNull] IDopItem dopItem,
            [NotNull] IPresetsContainer presetsContainer,
            DopItemContextMenuOrigin origin)
        {
            // Undefined and values outside the enum are rejected here because ResetSettingsOrigin
            // throws for any origin other than Filmstrip or Viewer.
            if (!Enum.IsDefined(typeof(DopItemContextMenuOrigin), origin) ||
                origin == DopItemContextMenuOrigin.Undefined)
            {
                throw new ArgumentException("Invalid origin parameter");
            }

            this.selectionManager = selectionManager;
            this.pluginManager = pluginManager;
            this.exportStatusViewModel = exportStatusViewModel;
            this.ratingViewModel = ratingViewModel;
            this.dispatcherHelper = dispatcherHelper;
            DopItem = dopItem;
            this.origin = origin;
            this.presetsContainer = presetsContainer;
            // Union drops view models that appear in both sequences and keeps the embedded ones
            // first.
            ExportCommandViewModels = exportCommandsProvider.EmbeddedExportCommands.Union(exportCommandsProvider.ExportCommands);

            // Invoked with the menu itself as the command parameter; see BindMenuItems.
            BindMenuItemsCommand = new RelayCommand(BindMenuItems);
            // Both subscriptions are undone in Cleanup through UnregisterEvents.
            RegisterEvents();
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // The export status view model passed to the constructor is cleaned up together with
            // this one.
            exportStatusViewModel.Cleanup();
            UnregisterEvents();
        }

        public IDopItem DopItem { get; private set; }

        public ExportStatusViewModel ExportStatusViewModel
        {
            get
            {
                return this.exportStatusViewModel;
            }
        }

        public RatingViewModel RatingViewModel
        {
            get
            {
                return this.ratingViewModel;
            }
        }

        public IEnumerable<ExportPluginViewModel> ExportCommandViewModels { get; private set; }

        public string DeleteShortcutLabel
        {
            get
            {
                // Built on each read, so the label follows the current Resources.Culture.
                return new KeyGesture(Key.Delete).GetDisplayStringForCulture(Resources.Culture);
            }
        }

        public string OpenOriginalImagesFolderHeader
        {
            get
            {
                int count = this.selectionManager.SelectedItems.Count();
                // Zero or one selected item uses the singular header, while, for example, three
                // selected items use the plural.
                if (count <= 1)
                {
                    return Resources.Thumbnail_OpenImageOriginal;
                }
                else
                {
                    return Resources.Thumbnail_OpenImagesOriginal;
                }
            }
        }

        public ObservableCollection<ExternalEditorItem> OutputExternalEditorItems
        {
            get
            {
                // Raising change notification for this property makes the binding read a fresh
                // list.
                var list = new ObservableCollection<ExternalEditorItem>();

                List<IDopItem> selectedOutputItems = new List<IDopItem>();
                // Only input items in the whole selection contribute, not just DopItem, and their
                // output items are pooled.
                var selectedInputItems =
                    this.selectionManager.SelectedItems.OfType<IDopInputItem>().ToList();
                foreach (IDopInputItem selectedInputItem in selectedInputItems)
                {
                    selectedOutputItems.AddRange(selectedInputItem.OutputItems);
                }

                if (selectedOutputItems.Any())
                {
                    // With at least one output, the browse entry comes first, followed by one
                    // entry per known editor. Otherwise the list holds only the no-output
                    // placeholder.
                    list.Add(ExternalEditorItem.BrowseItem);
                    foreach (ExternalEditor editor in ExternalEditor.Editors)
                    {
                        list.Add(new ExternalEditorItem(editor));
                    }
                }
                else
                {
                    list.Add(ExternalEditorItem.NoOutputItem);
                }

                return list;
            }
        }

        public ObservableCollection<OutputFileItem> OutputFileSource
        {
            get
            {
                ObservableCollection<OutputFileItem> list = new ObservableCollection<OutputFileItem>();

                var inputItem = this.DopItem as IDopInputItem;
                if (inputItem != null)
                {
                    // Paths already added, so several outputs that share one file source give a
                    // single entry.
                    List<string> addedFile = new List<string>();
                    // Iterates a snapshot of the outputs rather than the live sequence.
                    List<IDopOutputItem> outputItems = new List<IDopOutputItem>(inputItem.OutputItems.ToArray());
                    foreach (IDopOutputItem output in outputItems)
                    {
                        // Outputs whose source is not a file source are skipped.
                        var source = output.Source as IDopFileSource;
                        if (source != null && !addedFile.Contains(source.FullPath))
                        {
                            list.Add(new OutputFileItem(source.FullPath));
                            addedFile.Add(source.FullPath);
                        }
                    }
                }

                return list;
            }
        }

        public Rating Rating
        {
            get { return DopItem.Rating; }
        }

        public IEnumerable<IImportHistoryItem> RecentProjects
        {
            get
            {
                // Reads up to MaxRecentProjects entries from the history stored under the project
                // list key.
                return pluginManager.GetHistory("dopprojectlist", MaxRecentProjects);
            }
        }

        public ICommand BindMenuItemsCommand { get; private set; }

        public ResetSettingsOrigin ResetSettingsOrigin
        {
            get
            {
                switch (origin)
                {
                    case DopItemContextMenuOrigin.Filmstrip:
                        return ResetSettingsOrigin.Filmstrip;
                    case DopItemContextMenuOrigin.Viewer:
                        return ResetSettingsOrigin.Viewer;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        public IPresetsContainer Presets
        {
            get
            {
                return this.presetsContainer;
            }
        }

        private void BindMenuItems(object obj)
        {
            if (this.isBound)
            {
                return;
            }

            // A non-null parameter that is not a ContextMenu throws InvalidCastException here.
            var menu = (ContextMenu)obj;
            CommandBinder.BindCommands<BaseCommand>(menu, null);
            // Each export view model's command must be a BaseCommand. It is bound to the same menu
            // as the other commands.
            this.ExportCommandViewModels.ForEach(x => ((BaseCommand)x.Command).Bind(menu));
            // Set only after binding completes, so if binding throws, a later invocation tries
            // again.
            isBound = true;
        }

        private void ForwardDopItemChanges(object sender, PropertyChangedEventArgs e)
        {
            // Property names come from expressions, so they follow renames of the interface
            // members.
            if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopInputItem>((x => x.OutputItems)))
            {
                // OutputItems changes refresh the output file list. The notification is queued on
                // the dispatcher rather than raised inline.
                RaisePropertyChangedAsync(() => OutputFileSource);
            }
            else if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopInputItem>(x => x.Rating))
            {
                RaisePropertyChangedAsync(() => Rating);
            }
            else if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IDopItem>(x => x.ProcessingStatus)
                && ((IDopItem)sender).ProcessingStatus == BatchStatus.ProcessDone)
            {
                // Only a status change that reaches ProcessDone refreshes the editor entries, and
                // this path raises synchronously on the calling thread.
                UpdateOutputExternalEditorItems();
            }
        }

        private void UpdateOutputExternalEditorItems()
        {
            // This method also handles EditorsChanged, so it raises on whatever thread raises that
            // event.
            this.RaisePropertyChanged(() => OutputExternalEditorItems);
        }

        private void RaisePropertyChangedAsync(params Expression<Func<object>>[] expressions)
        {
            // Queues one dispatcher callback that raises notifications for all the given
            // properties at Normal priority.
            this.dispatcherHelper.DispatchAsync(() => RaisePropertiesChanged(expressions), DispatcherPriority.Normal, false);
        }

        private void RegisterEvents()
        {
            // UnregisterEvents removes exactly these two handlers, so the two methods must be kept
            // in step.
            this.DopItem.PropertyChanged += this.ForwardDopItemChanges;
            ExternalEditor.Editors.EditorsChanged += this.UpdateOutputExternalEditorItems;
        }

        private void UnregisterEvents()
        {
            this.DopItem.PropertyChanged -= this.ForwardDopItemChanges;
            ExternalEditor.Editors.EditorsChanged -= this.UpdateOutputExternalEditorItems;
        }
    }
}
