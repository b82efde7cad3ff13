namespace LandeZa.OpticsPro.UI.Commands.MainCommands
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility.Attributes;

    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// Represents the toggle film strip visibility command.
    /// </summary>
    [ExportModuleType("ToggleFilmStripVisibilityCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToggleFilmStripVisibilityCommand : WpfCommands.MainCommands.MainCommand
    {
        #region Fields

        /// <summary>
        /// The film strip controller.
        /// </summary>
        private readonly IFilmStripVisualController filmStripController;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleFilmStripVisibilityCommand"/> class.
        /// </summary>
        /// <param name="filmStripController">The film strip controller.</param>
        [ImportingConstructor]
        public ToggleFilmStripVisibilityCommand([NotNull] IFilmStripVisualController filmStripController)
            : base(Key.F9, ModifierKeys.Control)
        {
            // The NotNull contract guards the controller. Ctrl+F9 triggers this command.
            this.filmStripController = filmStripController;
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Handles the executed routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Only a Visible strip is collapsed; Hidden and Collapsed strips are both expanded.
            if (this.filmStripController.Visibility == Visibility.Visible)
            {
                this.filmStripController.Collapse(true);
                return;
            }

            // Expands with true, while a drag in the resize command expands with false.
            this.filmStripController.Expand(true);
        }

        #endregion
    }
}
