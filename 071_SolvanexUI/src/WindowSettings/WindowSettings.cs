/*
 * Saves and restores a WPF window's placement, topmost flag, state and DPI scale through a
 * WindowApplicationSettings built from the window's full type name. In automatic mode, Loaded
 * triggers the restore, and Closing unhooks both handlers and then saves. Otherwise callers invoke
 * RestoreWindowSettings and SaveWindowSettings themselves, and Dispose does nothing. Bounds travel
 * as the Win32 normal placement in device pixels. Fixed-size windows get their size recomputed,
 * and rescaled when the DPI scale changed between save and restore.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using PelveNex.Interop;
using static PelveNex.Interop.User32;
using Solvanex.UI.Log;

namespace Solvanex.UI.WindowSettings
{
    internal class WindowSettings : IDisposable
    {
        private readonly Window window;
        private readonly WindowApplicationSettings settings;

        internal WindowSettings(Window window) : this(window, true)
        {

        }

        private readonly bool automaticSaveRestore = true;
        internal WindowSettings(Window window, bool automaticSaveRestore)
        {
            this.window = window;
            settings = new WindowApplicationSettings(window.GetType().FullName);
            this.automaticSaveRestore = automaticSaveRestore;
            if (this.automaticSaveRestore)
            {
                RegisterEvents();
            }
        }

        /// <summary>
        /// Removing handlers already detached in Window_OnClosing is a no-op, so calling Dispose
        /// after the window closes does no harm.
        /// </summary>
        public void Dispose()
        {
            if (automaticSaveRestore)
                UnregisterEvents();
        }

        internal bool HasWindowSettings()
        {
            return settings.WindowBounds.HasValue;
        }

        internal void RestoreWindowSettings()
        {
            // Without stored bounds, placement is skipped, but topmost, state and restore bounds
            // below still apply.
            if (settings.WindowBounds.HasValue)
            {
                var bounds = settings.WindowBounds.Value;
                // Manual keeps WPF from applying its own startup position over the placement set
                // below.
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                var currentDpiScale = GetCurrentDpiScale();
                // The current scale is null until the window has a PresentationSource; in that
                // case the stored bounds are used unscaled.
                if (settings.DpiScale.HasValue && currentDpiScale.HasValue)
                {
                    bounds = RescaleBounds(bounds, settings.DpiScale.Value, currentDpiScale.Value);
                }

                // if window is fixed-size - re-adjust bounds accordingly
                if (window.ResizeMode == ResizeMode.NoResize)
                {
                    // Width and Height are device-independent, so multiplying by the scale gives
                    // device pixels: 400 by 300 at scale 1.5 becomes 600 by 450.
                    bounds.Width = window.Width * (currentDpiScale ?? 1.0);
                    bounds.Height = window.Height * (currentDpiScale ?? 1.0);
                }

                var windowPlacement = new WINDOWPLACEMENT
                {
                    Length = (uint)Marshal.SizeOf(typeof(WINDOWPLACEMENT)),
                    Flags = 0,
                    ShowCmd = WindowShowStyle.ShowNormal,
                    RcNormalPosition = RECT.FromRect(bounds)
                };

                // Needs the window handle; a failure is only logged, and the rest of the restore
                // continues.
                if (!User32.SetWindowPlacement(new WindowInteropHelper(window).Handle, ref windowPlacement))
                {
                    DopUILogExtension.DopUI(PelveNex.Logger.Extension.Log.Helper).Warn("{0} window placement has not been loaded properly.", window.Title);
                }
            }
            
            if (settings.TopMost.HasValue)
                window.Topmost = settings.TopMost.Value;

            if (settings.State.HasValue)
                window.WindowState = settings.State.Value;
            if (settings.RestoreBounds.HasValue)
            {
                // Restore bounds are applied only to a maximized window, giving it the position
                // and size it returns to when un-maximized.
                if ((settings.RestoreBounds.HasValue && settings.RestoreBounds.Value != Rect.Empty)  && window.WindowState == WindowState.Maximized)
                {
                    var bounds = settings.RestoreBounds.Value;
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    window.Left = bounds.Left;
                    window.Top = bounds.Top;
                    window.Width = bounds.Right - bounds.Left;
                    window.Height = bounds.Bottom - bounds.Top;
                }
            }
        }

        internal void SaveWindowSettings()
        {
            RECT rect = default(RECT);
            var placement = new WINDOWPLACEMENT { Length = (uint)Marshal.SizeOf(typeof(WINDOWPLACEMENT)) };
            Rect? bounds = null;
            // The normal placement comes in the workspace device pixels that SetWindowPlacement
            // takes back, also while the window is minimized or maximized.
            if (GetWindowPlacement(new WindowInteropHelper(window).Handle, ref placement))
            {
                rect = placement.RcNormalPosition;
                bounds = new Rect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
            }
            // If GetWindowPlacement fails, bounds stays null and the stored bounds are cleared, so
            // the next restore skips placement.
            settings.WindowBounds = bounds;
            var test = window.RestoreBounds;
            // An empty RestoreBounds is not saved, so the previously stored value stays.
            if (test != Rect.Empty)
            {
                settings.RestoreBounds = test;
            }

            settings.TopMost = window.Topmost;
            // A minimized window is saved as Normal so it does not reopen minimized.
            settings.State = window.WindowState == WindowState.Minimized ? WindowState.Normal : window.WindowState;
            // Stored so the next restore can compare it with the scale in effect then; null when
            // the window has no PresentationSource.
            settings.DpiScale = GetCurrentDpiScale();
            settings.Save();
        }

        private void RegisterEvents()
        {
            window.Loaded += Window_OnLoaded;
            window.Closing += Window_OnClosing;
        }

        private void UnregisterEvents()
        {
            window.Loaded -= Window_OnLoaded;
            window.Closing -= Window_OnClosing;
        }

        private void Window_OnLoaded(Object sender, EventArgs e)
        {
            RestoreWindowSettings();
        }

        private void Window_OnClosing(Object sender, CancelEventArgs e)
        {
            // Unhooking first limits this save to a single run per window.
            UnregisterEvents();
            SaveWindowSettings();
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        private double? GetCurrentDpiScale()
        {
            // TransformToDevice holds the per-axis DIP-to-pixel factors, e.g. 1.5 at 144 DPI; the
            // larger of the two is used.
            var matrix = PresentationSource.FromVisual(window)?.CompositionTarget?.TransformToDevice;
            if (matrix != null) return Math.Max(matrix.Value.M11, matrix.Value.M22);
            return null;
        }

        private Rect RescaleBounds(Rect rect, double oldScale, double newScale)
        {
            // Resizable windows keep their saved bounds unchanged.
            if (window.ResizeMode != ResizeMode.NoResize)
            {
                // rescaling disabled for resizable window
                return rect;
            }

            // rescale non-resizable window
            var scaling = newScale / oldScale;
            // Scales the size and shifts the corner by half the growth to keep the centre fixed.
            // For example, 100,100 at 400x300 going from scale 1 to 1.5 gives 0,25 at 600x450,
            // with the centre still at 300,250.
            return new Rect(
                rect.Left - rect.Width * (scaling - 1) / 2,
                rect.Top - rect.Height * (scaling - 1) / 2,
                rect.Width * scaling,
                rect.Height * scaling
            );
        }
    }
}
