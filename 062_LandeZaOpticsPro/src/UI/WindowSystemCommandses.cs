/*
 * Implements IWindowSystemCommands by passing each call straight to the WPF SystemCommands static
 * members. It offers both methods that act on a window and the routed command objects.
 */
namespace LandeZa.OpticsPro.UI {
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using System.Windows;
    using System.Windows.Input;

    public class WindowSystemCommandses : IWindowSystemCommands {
        public ICommand CloseWindowCommand {
            get { return SystemCommands.CloseWindowCommand; }
        }

        public ICommand MaximizeWindowCommand {
            get { return SystemCommands.MaximizeWindowCommand; }
        }

        public ICommand MinimizeWindowCommand {
            get { return SystemCommands.MinimizeWindowCommand; }
        }

        public ICommand ShowSystemMenuCommand {
            get { return SystemCommands.ShowSystemMenuCommand; }
        }

        public void CloseWindow(Window window) {
            SystemCommands.CloseWindow(window);
        }

        public void MinimizeWindow(Window window) {
            SystemCommands.MinimizeWindow(window);
        }

        /// <summary>
        /// Returns a maximized or minimized window to its normal size.
        /// </summary>
        public void RestoreWindow(Window window) {
            SystemCommands.RestoreWindow(window);
        }

        public void MaximizeWindow(Window window) {
            SystemCommands.MaximizeWindow(window);
        }

        /// <summary>
        /// The position is in screen coordinates; the view model converts it before calling.
        /// </summary>
        public void ShowSystemMenu(Window window, Point position) {
            SystemCommands.ShowSystemMenu(window, position);
        }
    }
}
