/*
 * Turns the control's mouse-down and mouse-move events into calls of the matching commands on its
 * data context, which must be a MinimapLayerViewModel or the cast throws. Both handlers share
 * Execute, which packs the event into a MouseEvent and runs the command only if it accepts it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvanex.Preview.Viewer.Layers
{
    /// <summary>
    /// Interaction logic for MinimapLayerControl.xaml: the view model's mouse commands take the
    /// left button's state and the point in the minimap.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MinimapLayerControl : UserControl
    {
        public MinimapLayerControl()
        {
            InitializeComponent();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Execute(((MinimapLayerViewModel)DataContext).MouseDownCommand, e, (IInputElement)sender);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            Execute(((MinimapLayerViewModel)DataContext).MouseMoveCommand, e, (IInputElement)sender);
        }

        private static void Execute(ICommand command, MouseEventArgs e, IInputElement minimap)
        {
            var mouseEvent = new MinimapLayerViewModel.MouseEvent(e.LeftButton, e.GetPosition(minimap));
            // A command that refuses the event is skipped silently, and the event is never marked
            // handled.
            if (command.CanExecute(mouseEvent))
            {
                command.Execute(mouseEvent);
            }
        }
    }
}
