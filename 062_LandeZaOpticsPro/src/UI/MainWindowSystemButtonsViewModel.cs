/*
 * Exposes caption-button commands for close, minimize, restore or maximize, and the system menu.
 * The window operations themselves are delegated to an IWindowSystemCommands. The public
 * constructor uses WindowSystemCommandses, and the internal one accepts any implementation. The
 * system menu opens on a single click only after half the double-click interval passes with no
 * second click.
 */
namespace LandeZa.OpticsPro.UI {
    using Solvanex.Mvvm.Commands;
    using Solvanex.UI.Helpers;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using PelveNex.ViewModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using PostSharp.Patterns.Contracts;

    public class MainWindowSystemButtonsViewModel : ViewModelBase {
        private readonly IWindowSystemCommands WindowSystemCommands;
        /// <summary>
        /// Shared between the UI thread and the delayed task. It is volatile so that the task sees
        /// the reset from a second click.
        /// </summary>
        private volatile bool firstClicked;

        public MainWindowSystemButtonsViewModel() : this(new WindowSystemCommandses()) {
        }

        internal MainWindowSystemButtonsViewModel(IWindowSystemCommands WindowSystemCommands) {
            this.WindowSystemCommands = WindowSystemCommands;
            CloseWindowCommand = new RelayCommand<Window>(WindowSystemCommands.CloseWindow);
            MinimizeWindowCommand = new RelayCommand<Window>(WindowSystemCommands.MinimizeWindow);
            // Toggles the window: restores it if maximized, maximizes it otherwise.
            RestoreMaximizeWindowCommand = new RelayCommand<Window>(MaximizeWindow);
            ShowSystemMenuCommand = new RelayCommand<MouseButtonEventArgs>(ShowSystemMenu);
        }

        public ICommand CloseWindowCommand { get; private set; }

        public ICommand MinimizeWindowCommand { get; private set; }

        public ICommand RestoreMaximizeWindowCommand { get; private set; }

        public ICommand ShowSystemMenuCommand { get; private set; }

        private void MaximizeWindow(Window window) {
            if (window.WindowState == WindowState.Maximized) {
                WindowSystemCommands.RestoreWindow(window);
            } else {
                WindowSystemCommands.MaximizeWindow(window);
            }
        }

        private void ShowSystemMenu([NotNull] MouseButtonEventArgs args) {
            if (args.ClickCount == 1) {
                Window window = GetParentWindow((DependencyObject)args.Source);
                // The position is taken now, before the delay, and converted to screen coordinates
                // for the window's DPI.
                Point position = ScreenHelper.Instance.PointToScreenForCurrentDpi(window, args.GetPosition(window));

                firstClicked = true;

                Task.Factory.StartNew(() => {
                    // With a 500 ms double-click time, for example, the task waits 250 ms. A
                    // second click in that span clears firstClicked, and the menu is skipped.
                    System.Threading.Thread.Sleep(System.Windows.Forms.SystemInformation.DoubleClickTime / 2);
                    if (firstClicked) {
                        // Invoke runs the menu call on the window's own UI thread, since the task
                        // runs off that thread.
                        window.Dispatcher.Invoke(() => WindowSystemCommands.ShowSystemMenu(window, position));
                    }

                    firstClicked = false;
                });
            } else if (args.ClickCount == 2) {
                firstClicked = false;
            }
        }

        private Window GetParentWindow(DependencyObject source) {
            // Walks up the visual parents and ends with null if no Window ancestor exists.
            while (source != null && !(source is Window)) {
                source = VisualTreeHelper.GetParent(source);
            }

            return (Window)source;
        }
    }
}
