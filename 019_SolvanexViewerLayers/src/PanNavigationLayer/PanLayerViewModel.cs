/*
 * Pans the viewport by dragging with the left mouse button, using the raw WPF mouse event
 * arguments. Mouse down records the position from e.GetPosition(null), and moves with the left
 * button pressed shift the point of interest against the drag until mouse up ends it. The wheel
 * command is created disabled, so wheel input has no effect on this layer.
 */
using Solvanex.Viewer.Interfaces.Layers;
using Solvanex.Viewer.Interfaces.Viewport;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Command;

namespace Solvanex.Viewer.Layers.PanNavigationLayer
{
    [ExcludeFromCodeCoverage]
    public class PanLayerViewModel : ViewModelBase, INavigationLayerViewModel
    {
        readonly IViewportTransformationController viewportTransformationController;

        /// <summary>
        /// Last tracked pointer position during a drag; null outside one, which also disables the
        /// move command.
        /// </summary>
        Point? lastPosition;

        public PanLayerViewModel(IViewportTransformationController viewportTransformationController)
        {
            if (viewportTransformationController == null)
            {
                throw new ArgumentNullException("viewportTransformationController");
            }

            this.viewportTransformationController = viewportTransformationController;

            MouseMoveCommand = new RelayCommand<MouseEventArgs>(OnMouseMove, CanPan);
            MouseDownCommand = new RelayCommand<MouseButtonEventArgs>(OnMouseDown);
            MouseUpCommand = new RelayCommand<MouseButtonEventArgs>(OnMouseUp);

            MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(e => { }, e => false);
        }

        public ICommand MouseMoveCommand { get; private set; }

        public ICommand MouseDownCommand { get; private set; }

        public ICommand MouseUpCommand { get; private set; }

        public ICommand MouseWheelCommand { get; private set; }

        public ICommand MouseDoubleClickCommand { get; private set; }

        /// <summary>
        /// Negates the drag vector so the image follows the pointer and skips zero-length moves. It
        /// advances the stored position after each move so successive offsets do not add up.
        /// </summary>
        void Pan(Point newPosition)
        {
            if (lastPosition != null)
            {
                Vector offset = newPosition - lastPosition.Value;

                if (offset.LengthSquared > 0)
                {
                    viewportTransformationController.OffsetPointOfInterestFromViewport(offset * -1);
                }

                lastPosition = newPosition;
            }
        }

        private bool CanPan(MouseEventArgs arg)
        {
            return lastPosition != null;
        }

        private void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Pan(e.GetPosition(null));
            }
        }

        private void OnMouseDown(MouseButtonEventArgs e)
        {
            lastPosition = e.GetPosition(null);
        }

        private void OnMouseUp(MouseButtonEventArgs e)
        {
            lastPosition = null;
        }
    }
}
