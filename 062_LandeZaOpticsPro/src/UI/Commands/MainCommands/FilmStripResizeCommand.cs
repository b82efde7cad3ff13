namespace LandeZa.OpticsPro.UI.Commands.MainCommands
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;

    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Represents the film strip resize command.
    /// </summary>
    [ExportModuleType("FilmStripResizeCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilmStripResizeCommand : WpfCommands.MainCommands.MainCommand
    {
        #region Constants

        /// <summary>
        /// The film strip resize center limit.
        /// </summary>
        private const double filmStripResizeCenterLimit = 80.5;

        #endregion

        #region Fields

        /// <summary>
        /// The film strip controller.
        /// </summary>
        private readonly IFilmStripVisualController filmStripController;

        /// <summary>
        /// The film strip visibility threshold.
        /// </summary>
        private double filmStripVisibilityThreshold;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FilmStripResizeCommand"/> class.
        /// </summary>
        /// <param name="filmStripController">
        /// The film strip service.
        /// </param>
        [ImportingConstructor]
        public FilmStripResizeCommand(IFilmStripVisualController filmStripController)
        {
            // The controller is used on every event, so a null fails here instead of at the first
            // resize.
            if (filmStripController == null)
            {
                throw new ArgumentNullException("filmStripController");
            }

            this.filmStripController = filmStripController;
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Handles the can execute routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.filmStripController.IsUndocked;
        }

        /// <summary>
        /// Handles the executed routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // CanExecute already disables the command while the strip is undocked. This guard also
            // covers direct Execute calls that skip that check.
            if (this.filmStripController.IsUndocked)
            {
                return;
            }

            // A drag parameter uses the threshold stored by the last size change. A null or
            // SizeChangedInfo parameter recomputes it; any other parameter type is ignored.
            if (e.Parameter is DragDeltaEventArgs)
            {
                this.HandleDrag();
            }
            else if (e.Parameter == null || e.Parameter is SizeChangedInfo)
            {
                this.HandleSizeChanged();
            }
        }

        /// <summary>
        /// Handles the drag.
        /// </summary>
        private void HandleDrag()
        {
            // Dragging below the threshold collapses a visible strip, and dragging back to or
            // above it expands a collapsed one. Before any size change the threshold is 0.
            double cursorY = this.filmStripController.GetScreenCursorPosition().Y;
            Visibility visibility = this.filmStripController.Visibility;

            if (visibility == Visibility.Visible && cursorY > this.filmStripVisibilityThreshold)
            {
                this.filmStripController.Collapse(true);
            }
            else if (visibility == Visibility.Collapsed && cursorY <= this.filmStripVisibilityThreshold)
            {
                this.filmStripController.Expand(false);
            }
        }

        /// <summary>
        /// Handles the size changed.
        /// </summary>
        private void HandleSizeChanged()
        {
            Rect bounds = this.filmStripController.Bounds;
            // The threshold sits a fixed 80.5 units above the strip's bottom edge. For example,
            // with Y = 600 and Height = 200 the bottom is 800, so the threshold is 719.5.
            this.filmStripVisibilityThreshold = (bounds.Y + bounds.Height) - filmStripResizeCenterLimit;
        }

        #endregion
    }
}
