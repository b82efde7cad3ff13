/*
 * Describes one sort entry of a menu: a fixed name, a shared command and the SortOrder passed as
 * the command's parameter. IsChecked and SortDirection are read live from the selections list view
 * model. They are re-announced only when the command raises CanExecuteChanged, so the command must
 * raise that after a sort change for the menu to refresh.
 */
namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;
    using System.Windows.Media;

    using LandeZa.OpticsPro.Interfaces.ImportPlugin;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;

    using PostSharp.Patterns.Contracts;

    public class SortMenuItemHeaderCommandDescriptor : PelveNex.ViewModel.ViewModelBase, IMenuItemHeaderCommandDescriptor
    {
        private readonly IExternalSelectionsListViewModel selectionsListViewModel;
        private readonly SortOrder commandParameter;

        internal SortMenuItemHeaderCommandDescriptor([NotNull] IExternalSelectionsListViewModel selectionsListViewModel, [NotNull] string name, [NotNull] ICommand command, SortOrder parameter)
        {
            this.Name = name;
            this.Command = command;
            this.selectionsListViewModel = selectionsListViewModel;
            this.commandParameter = parameter;

            // The subscription stays until Cleanup runs, and the command keeps this descriptor
            // reachable until then.
            this.Command.CanExecuteChanged += this.OnExecuteChanged;
        }

        public bool IsChecked
        {
            // Unboxes the stored parameter and compares it with the list's current order, so an
            // entry reads as checked when its parameter equals the active sort.
            get { return this.selectionsListViewModel.SortOrder == (SortOrder)this.CommandParameter; }
        }

        public ListSortDirection SortDirection
        {
            get { return this.selectionsListViewModel.SortDirection; }
        }

        public ImageSource Icon
        {
            get { return null; }
        }

        public string Name { get; private set; }

        public string ToolTip
        {
            get { return null; }
        }

        public IEnumerable<InputGesture> Gestures
        {
            get { return null; }
        }

        public ICommand Command { get; private set; }

        public object CommandParameter
        {
            get { return this.commandParameter; }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            this.Command.CanExecuteChanged -= this.OnExecuteChanged;
        }

        private void OnExecuteChanged(object sender, EventArgs args)
        {
            this.RaisePropertyChanged(() => this.IsChecked);
            this.RaisePropertyChanged(() => this.SortDirection);
        }
    }
}
