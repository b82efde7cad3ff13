using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// Mouse capture for drags (film strip undocking, mask handles): the capture follows its
    /// element's capture state and is released when disposed.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class MouseCaptureService : IMouseCaptureService
    {
        public IMouseCapture GetMouseCapture([NotNull] UIElement element)
        {
            var capture = new MouseCapture(element);
            element.CaptureMouse();
            return capture;
        }

        /// <summary>
        /// The element that raised the event (its Source) takes the capture for itself and its
        /// children, through Mouse.Capture, so moves over its children keep reaching it.
        /// </summary>
        public IMouseCapture GetMouseCapture([NotNull] RoutedEventArgs e)
        {
            var element = e.Source as UIElement;
            if (element == null)
            {
                throw new ArgumentException("The event's source is not a UI element.", nameof(e));
            }

            var capture = new MouseCapture(element);
            Mouse.Capture(element, CaptureMode.SubTree);
            return capture;
        }

        private sealed class MouseCapture : IMouseCapture
        {
            private UIElement element;

            public MouseCapture(UIElement element)
            {
                this.element = element;
                this.element.IsMouseCapturedChanged += this.OnIsMouseCapturedChanged;
            }

            public event MouseCaptureStateChanged MouseCaptureStateChanged;

            public bool IsMouseCaptured
            {
                get { return this.element != null && this.element.IsMouseCaptured; }
            }

            /// <summary>
            /// Releases the capture if the element still holds it; the capture then raises no
            /// more events.
            /// </summary>
            public void Dispose()
            {
                if (this.element == null)
                {
                    return;
                }

                var capturedElement = this.element;
                if (capturedElement.IsMouseCaptured)
                {
                    capturedElement.ReleaseMouseCapture();
                }

                capturedElement.IsMouseCapturedChanged -= this.OnIsMouseCapturedChanged;
                this.element = null;
                this.MouseCaptureStateChanged = null;
            }

            private void OnIsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                this.MouseCaptureStateChanged?.Invoke(this.element, (bool)e.NewValue);
            }
        }
    }
}
