/*
 * Turns mouse input on the minimap into MinimapControlViewModel.MouseEvent values and passes
 * presses and moves to the view model's commands. The control holds mouse capture from press to
 * release so a drag keeps reporting moves.
 */
using System.Diagnostics.CodeAnalysis;

namespace Solvanex.Preview.Viewer.Layers.Minimap
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;

    [ExcludeFromCodeCoverage]
    public partial class MinimapControl : UserControl
    {
        public MinimapControl()
        {
            InitializeComponent();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            var minimapEvent = GetMouseEvent(e);

            // Capture keeps move events coming to this control while the button is held, even if
            // the pointer leaves it, until OnMouseUp releases it.
            this.CaptureMouse();
            ((MinimapControlViewModel)this.DataContext).MouseDownCommand.Execute(minimapEvent);
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var minimapEvent = GetMouseEvent(e);

            ((MinimapControlViewModel)this.DataContext).MouseMoveCommand.Execute(minimapEvent);
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            this.ReleaseMouseCapture();
            e.Handled = true;
        }

        private MinimapControlViewModel.MouseEvent GetMouseEvent(MouseEventArgs originalEventArgs)
        {
            var translatedMouseEvent = new MouseEventArgs(originalEventArgs.MouseDevice, originalEventArgs.Timestamp, originalEventArgs.StylusDevice);
            translatedMouseEvent.RoutedEvent = originalEventArgs.RoutedEvent;
            // Positions are taken relative to ImageZoneBlack, so the view model gets coordinates
            // in the minimap image area, which Pan then scales to the output size.
            translatedMouseEvent.Source = ImageZoneBlack;

            return new MinimapControlViewModel.MouseEvent(translatedMouseEvent.LeftButton, translatedMouseEvent.GetPosition((IInputElement)translatedMouseEvent.Source));
        }
    }
}
