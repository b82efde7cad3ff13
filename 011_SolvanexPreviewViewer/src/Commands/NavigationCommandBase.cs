/*
 * Holds the navigation logic shared by the first, last, next and previous image commands, each of
 * which supplies only a direction and a key. Availability comes from the navigation service, and
 * execution steps in that direction inside one selection transaction until the primary selection
 * can be processed or navigation fails. If that search ends on an item that cannot be processed,
 * the selection is put back to the item that was primary before the command ran.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using System.Windows.Input;

namespace Solvanex.Preview.Viewer.Commands
{
    [ExportModuleType]
    public abstract class NavigationCommandBase : BaseCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly INavigationService navigationService;
        private readonly NavigationDirection navigationDirection;

        protected NavigationCommandBase([NotNull]IDopSelectionManager selectionManager, [NotNull] INavigationService navigationService, NavigationDirection navigationDirection, Key key)
            : base(key)
        {
            this.selectionManager = selectionManager;
            this.navigationService = navigationService;
            this.navigationDirection = navigationDirection; 
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.navigationService.CanNavigate(this.navigationDirection);
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopItem primarySelection = this.selectionManager.PrimarySelectedItem;

            using (this.selectionManager.BeginTransaction())
            {
                bool canNavigate = this.navigationService.Navigate(this.navigationDirection);

                // Skips unprocessable items: with Next from item 2 where item 3 cannot be
                // processed, the loop moves again and stops on item 4, or stops early once
                // Navigate returns false.
                while (canNavigate && !this.selectionManager.PrimarySelectedItem.CanProcess)
                {
                    canNavigate = this.navigationService.Navigate(this.navigationDirection);
                }

                // Navigate returning false can leave the selection on an unprocessable item, so
                // the saved primary selection is restored, still inside the transaction.
                if (!this.selectionManager.PrimarySelectedItem.CanProcess)
                {
                    this.selectionManager.PrimarySelectedItem = primarySelection;
                }
            }
        }
    }
}
