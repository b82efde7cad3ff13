/*
 * Declares the contract for the external selections list: an observable collection of item view
 * models, the current selection, a sortable collection view and a delete command. It also has
 * methods to load the whole list, add one entry, change the sort and delete an entry. The
 * interface is internal to this assembly and exported as a shared module type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.LocalizationHelpers;
using PostSharp.Patterns.Contracts;


namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces
{
    [ExportModuleType]
    interface IExternalSelectionsListViewModel : ISharedModule
    {
        /// <summary>
        /// Passes the underlying IExternalSelection model, not its view model.
        /// </summary>
        event Action<IExternalSelection> ExternalSelectionChanged;

        ObservableCollection<IExternalSelectionViewModel> ExternalSelections { get; }

        IExternalSelectionViewModel SelectedExternalSelection { get; set; }

        ListCollectionView ListCollectionView { get; }

        ICommand DeleteExternalSelectionCommand { get; }

        SortOrder SortOrder { get; }

        ListSortDirection SortDirection { get; }

        /// <summary>
        /// Loads the full set of models at once; the argument is contract-checked as non-null.
        /// </summary>
        void CreateAllExternalSelections([NotNull] IEnumerable<IExternalSelection> allExternalSelections);

        void AddExternalSelections([NotNull] IExternalSelection externalSelection);

        /// <summary>
        /// Key and direction are set together in one call.
        /// </summary>
        void SetSortOrder(SortOrder sort, ListSortDirection direction);

        void DeleteExternalSelection(IExternalSelectionViewModel viewmodel);
    }
}
