using System;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Provides an implementation of mouse capture handling.
    /// </summary>
    /// <remarks>
    /// This interface wraps mouse capture. After calling <see cref="UIElement.CaptureMouse"/> you are required to
    /// <see cref="IDisposable.Dispose"/> this object in order to release the mouse capture. Moreover <see cref="MouseCaptureStateChanged"/>
    /// will be triggered when the mouse is captured or released.
    /// </remarks>
    public interface IMouseCapture : IDisposable
    {
        /// <summary>
        /// Gets the value that tells wether the mouse is still captured or not.
        /// </summary>
        bool IsMouseCaptured { get; }

        /// <summary>
        /// Occurs when the mouse capture state is updated.
        /// </summary>
        event MouseCaptureStateChanged MouseCaptureStateChanged;
    }
}
