/*
 * Main-window service with events for top-most window changes and external mouse input, and flags
 * for palette visibility, maximized state and title. It also has calls to activate or front the
 * window, edit the layout, bind or unbind commands, and toggle full screen, visibility and
 * palettes.
 */
namespace LandeZa.OpticsPro.Interfaces.MainWindow {
    using System.Windows;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public partial interface IMainWindowService : IService {
        event TopMostWindowChangedHandler TopMostWindowChanged;
        event ExternMouseWheelHandler ExternMouseWheel;
        bool HasVisiblePalettes { get; }
        bool IsInterfaceMaximized { get; }
        string Title { get; }
        Window TopMostWindow { get; set; }
        Window MainWindow { get; }

        void ActivateMainWindow();
        void BeginLayoutEdit();
        void EndLayoutEdit();
        void BindCommands();
        void UnbindCommands();
        void BringToFront();
        event ExternMouseDownHandler ExternMouseDown;
        void ToggleFullScreen();
        void ToggleVisibility();
        void TogglePalettesVisibility();
    }
}
