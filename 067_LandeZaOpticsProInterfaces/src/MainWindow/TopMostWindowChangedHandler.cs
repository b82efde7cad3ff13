/*
 * Parameterless callback used by the main window service's TopMostWindowChanged event.
 */
namespace LandeZa.OpticsPro.Interfaces.MainWindow {
    public delegate void TopMostWindowChangedHandler();
}
