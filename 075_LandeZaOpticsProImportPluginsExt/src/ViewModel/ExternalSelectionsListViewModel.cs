/*
 * Shared MEF part that owns the observable list of external selection view models and the
 * ListCollectionView the UI binds to; the view's sort order and direction are restored from, and
 * written back to, the application settings. Selection goes through SelectedExternalSelection,
 * which moves the IsSelected flag between items and raises ExternalSelectionChanged with the
 * underlying model, except while AddExternalSelections is adding an item. Deletion runs as a
 * chain: the command sends a confirmation dialog message, and the dialog callback calls
 * DeleteExternalSelection on a yes. That call moves the selection to a neighbour before removing,
 * deleting and cleaning up the item.
 */
namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using System.Windows.Data;
    using System.Windows.Input;

    using Solvanex.Mvvm;
    using Solvanex.Mvvm.Commands;

    using LandeZa.OpticsPro.DataModels.Interfaces;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.ImportPlugin;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Properties;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Upgraders;

    using PelveNex.Extensions;

    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;

    using PostSharp.Patterns.Contracts;

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ExternalSelectionsListViewModel : PelveNex.ViewModel.ViewModelBase, IExternalSelectionsListViewModel
    {
        /// <summary>
        /// This is the source collection; items are shown through listCollectionView, which holds
        /// the sort.
        /// </summary>
        private readonly ObservableCollection<IExternalSelectionViewModel> externalSelections;
        private readonly ListCollectionView listCollectionView;
        private readonly IExternalSelectionHandler externalSelectionHandler;
        private readonly IImportPluginsManager pluginsManager;
        private readonly Lazy<IExternalSelectionsImportPlugin> lazyPlugin;

        private IExternalSelectionViewModel selectedExternalSelection;
        /// <summary>
        /// True only inside AddExternalSelections; the selection setter ignores every assignment
        /// while it is set.
        /// </summary>
        private bool isCreatingExternalSelection;

        private SortOrder sortOrder;
        private ListSortDirection sortDirection;

        [ImportingConstructor]
        public ExternalSelectionsListViewModel([NotNull] IExternalSelectionHandler externalSelectionHandler, [NotNull] IImportPluginsManager pluginsManager, [NotNull] Lazy<IExternalSelectionsImportPlugin> lazyPlugin)
        {
            this.externalSelectionHandler = externalSelectionHandler;
            this.pluginsManager = pluginsManager;
            this.lazyPlugin = lazyPlugin;
            this.externalSelections = new ObservableCollection<IExternalSelectionViewModel>();
            // The default view is shared with any other binding to the same collection, so the
            // sort descriptions set here apply there too.
            this.listCollectionView = CollectionViewSource.GetDefaultView(this.externalSelections) as ListCollectionView;
            this.DeleteExternalSelectionCommand = new RelayCommand<IExternalSelectionViewModel>(this.AskDeleteExternalSelectionConfirmation);
            // Runs last because SetSortOrder needs listCollectionView to exist.
            this.RestoreSorting();
        }

        public event Action<IExternalSelection> ExternalSelectionChanged;

        #region Properties

        public ObservableCollection<IExternalSelectionViewModel> ExternalSelections
        {
            get { return this.externalSelections; }
        }

        /// <summary>
        /// The collection to UI component
        /// </summary>
        public ListCollectionView ListCollectionView
        {
            get { return this.listCollectionView; }
        }

        public IExternalSelectionViewModel SelectedExternalSelection
        {
            get
            {
                return this.selectedExternalSelection;
            }

            set
            {
                // An assignment made while an item is being added is dropped entirely: no flag
                // changes, no property notification and no ExternalSelectionChanged.
                if (!this.isCreatingExternalSelection)
                {
                    if (this.selectedExternalSelection != null)
                    {
                        this.selectedExternalSelection.IsSelected = false;
                    }

                    this.selectedExternalSelection = value;

                    if (this.selectedExternalSelection != null)
                    {
                        this.selectedExternalSelection.IsSelected = true;
                    }

                    this.RaisePropertyChanged(() => this.SelectedExternalSelection);
                    // Raised even when the same item is assigned again, and with null when the
                    // selection is cleared.
                    this.RaiseExternalSelectionChanged(value == null ? null : value.DopList);
                }
            }
        }

        public ICommand DeleteExternalSelectionCommand { get; private set; }

        public SortOrder SortOrder
        {
            get { return this.sortOrder; }
            private set
            {
                this.sortOrder = value;

                // Each assignment is written to Settings.Default at once as the enum name, which
                // RestoreSorting parses back on the next construction.
                Settings.Default.SorterFieldName = this.sortOrder.ToString();
            }
        }

        public ListSortDirection SortDirection
        {
            get { return this.sortDirection; }
            private set
            {
                this.sortDirection = value;

                Settings.Default.SorterDirection = this.sortDirection;
            }
        }

        public bool TrackSelection
        {
            get
            {
                // Reading this creates the plugin through the Lazy on first access; the manager
                // decides per plugin whether selection is tracked.
                return this.pluginsManager.ShouldTrackSelection(this.lazyPlugin.Value);
            }
        }

        #endregion Properties

        /// <summary>
        /// Change the sorting of plugin items
        /// </summary>
        public void SetSortOrder(SortOrder sort, ListSortDirection direction)
        {
            this.SortOrder = sort;
            this.SortDirection = direction;

            this.listCollectionView.SortDescriptions.Clear();

            // Only the two listed orders add sort descriptions; any other value leaves the view
            // unsorted after the Clear above.
            switch (this.sortOrder)
            {
                case SortOrder.ApplicationName:
                    this.listCollectionView.SortDescriptions.Add(new SortDescription("SourceApplicationName", direction));
                    // Within one application, items are ordered newest first whatever direction
                    // was chosen; the property name strings must match the item view model's
                    // properties or the view cannot sort by them.
                    this.listCollectionView.SortDescriptions.Add(new SortDescription("CreationDate", ListSortDirection.Descending));
                    break;
                case SortOrder.Date:
                    this.listCollectionView.SortDescriptions.Add(new SortDescription("CreationDate", this.sortDirection));
                    break;
            }
        }

        /// <summary>
        /// Create the ViewModel for all selection available in the database.
        /// </summary>
        /// <param name="allExternalSelections">Selections from the database.</param>
        public void CreateAllExternalSelections([NotNull] IEnumerable<IExternalSelection> allExternalSelections)
        {
            // Appends one wrapper per model without clearing the collection or changing the
            // selection.
            allExternalSelections.ForEach(x => this.externalSelections.Add(new ExternalSelectionViewModel(x, this.externalSelectionHandler)));
        }

        /// <summary>
        /// Add the ViewModel for the externalSelection to the ExternalSelections collection,
        /// making the new list selected
        /// </summary>
        /// <param name="externalSelection">Data for which we wants a corresponding ViewModel</param>
        public void AddExternalSelections([NotNull] IExternalSelection externalSelection)
        {
            try
            {
                this.isCreatingExternalSelection = true;

                var newExternalSelectionViewModel = new ExternalSelectionViewModel(externalSelection, this.externalSelectionHandler);

                this.externalSelections.Add(newExternalSelectionViewModel);

                // The old item's flag is cleared so only the new one shows as selected; the list box
                // then makes the new one current through SelectedExternalSelection.
                if (this.selectedExternalSelection != null)
                {
                    this.selectedExternalSelection.IsSelected = false;
                }

                // The flag is set directly because the setter would ignore an assignment here;
                // selectedExternalSelection still refers to the previous item at this point.
                newExternalSelectionViewModel.IsSelected = true;
            }
            finally
            {
                // Reset in finally so that a failure while constructing or adding cannot leave the
                // selection setter blocked.
                this.isCreatingExternalSelection = false;
            }
        }

        /// <summary>
        /// Delete the ViewModel from the ExternalSelections list
        /// </summary>
        /// <param name="externalSelectionViewModel">ViewModel to delete.</param>
        public void DeleteExternalSelection([NotNull] IExternalSelectionViewModel externalSelectionViewModel)
        {
            // get next item to select before removing it.
            var nextItemToSelect = this.GetNextItemToSelect(externalSelectionViewModel);

            // The selection moves first, while the item is still in the view, so the neighbour's
            // index is valid and the deleted item loses its IsSelected flag before removal.
            this.SelectedExternalSelection = nextItemToSelect;

            this.externalSelections.Remove(externalSelectionViewModel);
            // The model is removed through the handler; the Cleanup call afterwards detaches the
            // item's CollectionChanged handler.
            externalSelectionViewModel.Delete();

            if (externalSelectionViewModel is PelveNex.ViewModel.ViewModelBase)
            {
                ((PelveNex.ViewModel.ViewModelBase)externalSelectionViewModel).Cleanup();
            }
        }

        /// <summary>
        /// Change the sorting with the one saved in settings.
        /// </summary>
        private void RestoreSorting()
        {
            // If the stored name does not parse, TryParse leaves the zero value of SortOrder.
            Enum.TryParse(Settings.Default.SorterFieldName, out this.sortOrder);
            this.sortDirection = Settings.Default.SorterDirection;
            // Goes through the setters, so the restored values are written back to settings
            // unchanged.
            this.SetSortOrder(this.sortOrder, this.sortDirection);
        }

        private IExternalSelectionViewModel GetNextItemToSelect(IExternalSelectionViewModel externalSelectionViewModel)
        {
            // Prefers the item after the deleted one, otherwise the one before it. With three
            // items, deleting index 0 or index 2 selects index 1, and deleting the only item
            // returns null. Indexes refer to the sorted view, not the source collection.
            int selectedIndex = this.ListCollectionView.IndexOf(externalSelectionViewModel);
            int newIndex = selectedIndex + 1;
            if (newIndex >= this.listCollectionView.Count)
            {
                newIndex = selectedIndex - 1;
                if (newIndex < 0)
                {
                    return null;
                }
            }

            return this.ListCollectionView.GetItemAt(newIndex) as IExternalSelectionViewModel;
        }

        private void RaiseExternalSelectionChanged(IExternalSelection list)
        {
            if (this.ExternalSelectionChanged != null)
            {
                this.ExternalSelectionChanged(list);
            }
        }

        private void AskDeleteExternalSelectionConfirmation(IExternalSelectionViewModel viewModel)
        {
            // The item view model travels with the message; the callback reads it back from the
            // dialog's DataContext rather than capturing it.
            var message = new Solvanex.Mvvm.DialogBox.ShowDialogMessage<UI.DeletionConfirmationDialog, bool>(viewModel, this.OnDeleteExternalSelectionValidation);
            Messenger.Default.Send(message);
        }

        private void OnDeleteExternalSelectionValidation(UI.DeletionConfirmationDialog sender, bool result)
        {
            // Deletes only on a yes answer, and only when the dialog still carries an item view
            // model.
            if (result && (sender.DataContext is IExternalSelectionViewModel))
            {
                this.DeleteExternalSelection(sender.DataContext as IExternalSelectionViewModel);
            }
        }
    }
}
