using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;
using Solvanex.Viewer.Interfaces.Layers;

namespace Solvanex.Viewer.Layers.NavigationLayer
{
    /// <summary>
    /// Interaction logic for NavigationLayerControl.xaml (the first commit has no view of this
    /// layer: written for what its view models offer). The two view models take their mouse
    /// commands in two forms: the navigation one takes the point in the viewer (and the button
    /// state with it when moving), the pan one the event itself; each command gets the form its
    /// type argument names.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class NavigationLayerControl : Grid
    {
        public NavigationLayerControl()
        {
            InitializeComponent();
        }

        private INavigationLayerViewModel ViewModel
        {
            get { return DataContext as INavigationLayerViewModel; }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                Execute(ViewModel.MouseDoubleClickCommand, e);
                return;
            }

            CaptureMouse();
            Execute(ViewModel.MouseDownCommand, e);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (ViewModel != null)
            {
                Execute(ViewModel.MouseMoveCommand, e);
            }
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            if (ViewModel != null)
            {
                Execute(ViewModel.MouseUpCommand, e);
            }
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (ViewModel != null)
            {
                Execute(ViewModel.MouseWheelCommand, e);
            }
        }

        private void Execute(ICommand command, MouseEventArgs e)
        {
            if (command == null)
            {
                return;
            }

            Type type = command.GetType().IsGenericType ? command.GetType().GetGenericArguments()[0] : null;
            object parameter;
            if (type == null || type.IsInstanceOfType(e))
            {
                parameter = e;
            }
            else if (type == typeof(object[]))
            {
                parameter = new object[] { e.LeftButton, e.GetPosition(this) };
            }
            else
            {
                parameter = e.GetPosition(this);
            }

            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
