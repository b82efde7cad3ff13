namespace LandeZa.OpticsPro.UI.Commands.MainCommands
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility.Attributes;

    using MouseEventArgs = System.Windows.Input.MouseEventArgs;

    /// <summary>
    /// Represents the undock film strip command.
    /// </summary>
    [ExportModuleType("UndockFilmStripCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UndockFilmStripCommand : WpfCommands.MainCommands.MainCommand
    {
        #region Fields

        /// <summary>
        /// The film strip controller.
        /// </summary>
        private readonly IFilmStripVisualController filmStripController;

        /// <summary>
        /// The mouse capture service.
        /// </summary>
        private readonly IMouseCaptureService mouseCaptureService;

        /// <summary>
        /// The mouse capture.
        /// </summary>
        private IMouseCapture mouseCapture;

        /// <summary>
        /// The film strip toolbar dragging.
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// Drag confirmed.
        /// </summary>
        private bool isDragConfirmed;

        /// <summary>
        /// Start drag position.
        /// </summary>
        private Point? startPosition;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UndockFilmStripCommand"/> class.
        /// </summary>
        /// <param name="filmStripController">The film strip controller.</param>
        /// <param name="mouseCaptureService">The mouse capture service.</param>
        [ImportingConstructor]
        public UndockFilmStripCommand(IFilmStripVisualController filmStripController, IMouseCaptureService mouseCaptureService)
        {
            // Both dependencies are used throughout the drag cycle, so either one being null is
            // rejected up front.
            if (filmStripController == null)
            {
                throw new ArgumentNullException("filmStripController");
            }

            if (mouseCaptureService == null)
            {
                throw new ArgumentNullException("mouseCaptureService");
            }

            this.filmStripController = filmStripController;
            this.mouseCaptureService = mouseCaptureService;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Operation state, used to undock film strip view.
        /// </summary>
        public enum OperationState
        {
            /// <summary>
            /// Cancelled operation.
            /// </summary>
            Cancelled,

            /// <summary>
            /// Start operation.
            /// </summary>
            Begin,

            /// <summary>
            /// In progress operation.
            /// </summary>
            InProgress,

            /// <summary>
            /// End operation.
            /// </summary>
            End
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
            // Anything other than a Parameter, including null, is ignored. Callers send Begin,
            // then InProgress moves, then End or Cancelled.
            var parameter = e.Parameter as Parameter;

            if (parameter == null)
            {
                return;
            }

            switch (parameter.State)
            {
                case OperationState.Cancelled:
                    HandleCancellation();
                    break;
                case OperationState.Begin:
                    HandleBegin(parameter);
                    break;
                case OperationState.InProgress:
                    HandleInProgress(parameter);
                    break;
                case OperationState.End:
                    HandleEnd(parameter);
                    break;
            }
        }

        /// <summary>
        /// Handles the begin.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void HandleBegin(Parameter parameter)
        {
            // A drag only starts from an event raised by the toolbar and only while the strip is
            // docked; otherwise state stays untouched, so the later steps return at once.
            if (!this.filmStripController.IsToolbarRaisedEvent(parameter.EventArgs))
            {
                return;
            }

            if (this.filmStripController.IsUndocked)
            {
                return;
            }

            // Stores the press point in the coordinates given by passing false. Later moves are
            // compared with it for the drag threshold, and End and moves use it to offset the new
            // position.
            this.startPosition = this.filmStripController.GetMouseEventPosition(parameter.EventArgs, false);
            this.mouseCapture = this.mouseCaptureService.GetMouseCapture(parameter.EventArgs);
            // If mouse capture changes, the drag is cancelled. The handler is removed in
            // HandleCancellation so a later capture cannot reach this command.
            this.mouseCapture.MouseCaptureStateChanged += this.MouseCaptureStateChanged;
            this.isDragging = true;
        }

        /// <summary>
        /// Handles the end.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void HandleEnd(Parameter parameter)
        {
            if (!this.isDragging)
            {
                return;
            }

            // A press and release that never passed the drag threshold only resets state and does
            // not undock.
            if (this.isDragConfirmed)
            {
                Point position = this.filmStripController.GetMouseEventPosition(parameter.EventArgs, true);
                var bounds = this.filmStripController.Bounds;

                if (this.startPosition != null)
                {
                    // Subtracts the grab point so the undocked window keeps the cursor at the same
                    // spot on the strip where the drag began.
                    bounds.X = position.X - this.startPosition.Value.X;
                    bounds.Y = position.Y - this.startPosition.Value.Y;
                }

                this.filmStripController.Undock(bounds, WindowState.Normal);
            }

            // Always resets after End, whether or not the strip was undocked, releasing the ghost
            // and the capture.
            this.HandleCancellation();
        }

        /// <summary>
        /// Handles the in progress.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void HandleInProgress(Parameter parameter)
        {
            if (!this.isDragging || this.startPosition == null)
            {
                return;
            }

            Point mousePosition = this.filmStripController.GetMouseEventPosition(parameter.EventArgs, false);

            if (!this.isDragConfirmed)
            {
                // Movement within the system drag rectangle on both axes counts as a click. For
                // example, with a 4x4 drag size, a move of (3, -2) is ignored and (5, 0) confirms
                // the drag.
                Vector delta = mousePosition - this.startPosition.Value;

                if (Math.Abs(delta.X) <= SystemInformation.DragSize.Width
                   && Math.Abs(delta.Y) <= SystemInformation.DragSize.Height)
                {
                    return;
                }

                this.isDragConfirmed = true;
            }

            // After confirmation, the ghost is moved only while the capture holds the mouse.
            if (!this.mouseCapture.IsMouseCaptured)
            {
                return;
            }

            Point position = this.filmStripController.GetMouseEventPosition(parameter.EventArgs, true);

            var offset = new Point
                {
                    X = position.X - this.startPosition.Value.X,
                    Y = position.Y - this.startPosition.Value.Y
                };

            // The first confirmed move creates the ghost and subscribes to its close event; later
            // moves only reposition it.
            if (!this.filmStripController.GhostController.GhostExists)
            {
                this.filmStripController.CreateGhost(offset);
                this.filmStripController.GhostController.GhostClosed += this.FilmStripControllerOnGhostClosed;
            }
            else
            {
                this.filmStripController.GhostController.MoveGhostTo(offset);
            }
        }

        /// <summary>
        /// Handles the cancellation.
        /// </summary>
        private void HandleCancellation()
        {
            // Runs from End, from capture changes and from the ghost closing, so it may be called
            // more than once; the flag makes repeat calls do nothing.
            if (!this.isDragging)
            {
                return;
            }

            if (this.filmStripController.GhostController.GhostExists)
            {
                // Unsubscribes before destroying the ghost so its close event does not call back
                // into this method during cleanup.
                this.filmStripController.GhostController.GhostClosed -= this.FilmStripControllerOnGhostClosed;
                this.filmStripController.GhostController.DestroyGhost();
            }

            this.isDragging = false;
            this.isDragConfirmed = false;
            this.startPosition = null;

            if (this.mouseCapture != null)
            {
                // Unsubscribes before disposing, in case disposing changes the capture state and
                // raises the handler again.
                this.mouseCapture.MouseCaptureStateChanged -= this.MouseCaptureStateChanged;
                this.mouseCapture.Dispose();
                this.mouseCapture = null;
            }
        }

        /// <summary>
        /// Mouse capture change state notification.
        /// </summary>
        /// <param name="source">The mouse capture source.</param>
        /// <param name="hasCapture">Whether it should be captured or not.</param>
        private void MouseCaptureStateChanged(UIElement source, bool hasCapture)
        {
            // Any capture change, gained or lost, ends the drag.
            this.HandleCancellation();
        }

        /// <summary>
        /// Handles the ghost closed event.
        /// </summary>
        private void FilmStripControllerOnGhostClosed()
        {
            // A ghost closed from outside ends the drag the same way a cancel does.
            this.HandleCancellation();
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// The parameter for the undock film strip command.
        /// </summary>
        public class Parameter
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="Parameter"/> class.
            /// </summary>
            public Parameter()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Parameter"/> class.
            /// </summary>
            /// <param name="state">The state.</param>
            /// <param name="e">The mouse event data.</param>
            public Parameter(OperationState state, MouseEventArgs e)
            {
                this.State = state;
                this.EventArgs = e;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets or sets the event args.
            /// </summary>
            /// <value>The event args.</value>
            public MouseEventArgs EventArgs { get; set; }

            /// <summary>
            /// Gets or sets the state.
            /// </summary>
            /// <value>The state.</value>
            public OperationState State { get; set; }

            #endregion
        }

        #endregion
    }
}
