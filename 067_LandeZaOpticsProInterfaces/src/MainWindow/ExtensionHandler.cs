/*
 * Handlers for external mouse-down and mouse-wheel events, carrying Windows Forms mouse data and a
 * HandledEventArgs that the handler can mark as handled.
 */
namespace LandeZa.OpticsPro.Interfaces.MainWindow {
    using System.ComponentModel;
    using System.Windows.Forms;

    public delegate void ExternMouseDownHandler(MouseEventArgs mouseArgs, HandledEventArgs e);
    public delegate void ExternMouseWheelHandler(MouseEventArgs mouseArgs, HandledEventArgs e);
}
