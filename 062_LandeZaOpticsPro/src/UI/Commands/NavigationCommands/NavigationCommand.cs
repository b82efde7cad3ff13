using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.Commands.NavigationCommands
{
    /// <summary>
    /// Base for first, last, next and previous navigation; the direction is fixed per subclass at
    /// construction.
    /// </summary>
    [ExportModuleType]
    public abstract class NavigationCommand : BaseCommand
    {
        private readonly INavigationService navigationService;
        private readonly NavigationDirection navigationDirection;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationCommand" /> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="navigationDirection">The navigation direction.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="navigationService" /> is <see langword="null" />.
        /// </exception>
        protected NavigationCommand([NotNull] INavigationService navigationService, NavigationDirection navigationDirection)
        {
            // The null check comes from the NotNull contract attribute, not from an explicit test
            // here.
            this.navigationService = navigationService;
            this.navigationDirection = navigationDirection;
        }

        /// <summary>
        /// Handles the <see cref="BaseCommand.CanExecute" /> routed event.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object" /> on which the event handler was attached.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enablement is delegated to the service for this same direction, so CanExecute and
            // Execute always agree on direction.
            e.CanExecute = this.navigationService.CanNavigate(this.navigationDirection);
        }

        /// <summary>
        /// Handles the routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            this.navigationService.Navigate(this.navigationDirection);
        }
    }
}
