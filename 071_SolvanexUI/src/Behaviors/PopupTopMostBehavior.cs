/*
 * Each time the popup opens, this finds the native window that hosts the popup's child and passes
 * it to SetWindowPos with HWND_TOPMOST. The popup window then sits above non-topmost windows and
 * keeps its current position, with its size set from the popup's ActualWidth and ActualHeight in
 * device pixels.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Windows.Interop;
using PelveNex.Interop;

namespace Solvanex.UI.Behaviors
{
    public class PopupTopMostBehavior : Behavior<Popup>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Opened += this.OnOpened;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Opened -= OnOpened;
        }

        private void UpdateTopMost()
        {
            if (this.AssociatedObject != null && this.AssociatedObject.Child != null)
            {
                // The popup's content lives in its own window, whose HwndSource supplies both the
                // handle and the device transform used below.
                var source = (HwndSource)PresentationSource.FromVisual(this.AssociatedObject.Child);
                var handle = source.Handle;
                User32.RECT position = new User32.RECT();
                if (handle != IntPtr.Zero && User32.GetWindowRect(handle, ref position))
                {
                    // Keeps the window's current position and sizes it to the popup's actual size,
                    // converted to device pixels.
                    var size = source.CompositionTarget.TransformToDevice.Transform(new Vector(this.AssociatedObject.ActualWidth, this.AssociatedObject.ActualHeight));
                    User32.SetWindowPos(handle, new IntPtr((int)User32.SpecialWindowHandles.HWND_TOPMOST), position.Left, position.Top, (int)size.X, (int)size.Y, User32.SetWindowPosFlags.Default);                  
                }
            }
        }

        void OnOpened(object sender, EventArgs e)
        {
            UpdateTopMost();
        }
    }
}
