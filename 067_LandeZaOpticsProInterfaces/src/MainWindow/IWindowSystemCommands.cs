/*
 * Window chrome actions: four ICommand properties for close, maximize, minimize and the system
 * menu, and methods that apply these actions, plus restore, to a given WPF window. ShowSystemMenu
 * also takes a position.
 */
namespace LandeZa.OpticsPro.Interfaces.MainWindow {
    using System.Windows;
    using System.Windows.Input;

    public interface IWindowSystemCommands  {
        ICommand CloseWindowCommand { get; }
        ICommand MaximizeWindowCommand { get; }
        ICommand MinimizeWindowCommand { get; }
        ICommand ShowSystemMenuCommand { get; }

        void CloseWindow(Window window);
        void MinimizeWindow(Window window);
        void RestoreWindow(Window window);
        void MaximizeWindow(Window window);
        void ShowSystemMenu(Window window, Point position);
    }
}
