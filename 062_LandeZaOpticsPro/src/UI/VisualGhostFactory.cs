/*
 * Creates a borderless, half-transparent, topmost window owned by a parent window that shows a
 * live image of a given visual. The window sizes itself to a rectangle painted with a VisualBrush
 * bound to the target, so the ghost mirrors the target's current appearance. The window is
 * returned without being shown.
 */
namespace LandeZa.OpticsPro.UI
{
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PostSharp.Patterns.Contracts;
    using PostSharp.Patterns.Model;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;

    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VisualGhostFactory : IVisualGhostFactory
    {
        public Window Create([NotNull] Visual targetVisual, Window parentWindow)
        {
            return CreateGhostWindowFromVisual(targetVisual, parentWindow);
        }

        private Window CreateGhostWindowFromVisual(Visual visual, Window parentWindow)
        {
            var window = new Window();
            window.WindowStyle = WindowStyle.None;
            window.ResizeMode = ResizeMode.NoResize;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ShowInTaskbar = false;
            window.Topmost = true;
            // Together with the transparent background, only the rectangle stays visible. WPF
            // accepts AllowsTransparency only with WindowStyle.None, which is set above.
            window.AllowsTransparency = true;
            window.Background = Brushes.Transparent;
            window.Opacity = 0.5;
            // The owner keeps the ghost tied to the parent window.
            window.Owner = parentWindow;
            window.Content = CreateGhostElementFromVisual(visual);
            return window;
        }

        private FrameworkElement CreateGhostElementFromVisual(Visual target)
        {
            var rect = new Rectangle();
            rect.HorizontalAlignment = HorizontalAlignment.Left;
            rect.VerticalAlignment = VerticalAlignment.Top;

            // The descendant bounds cover the target's rendered content and set the rectangle's
            // size.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            rect.Width = bounds.Width;
            rect.Height = bounds.Height;
            var brush = new VisualBrush();
            // In the brush's default relative units, 0,0,1,1 stretches the visual over the whole
            // rectangle.
            brush.Viewport = new Rect(0, 0, 1, 1);
            var binding = new Binding();
            binding.Source = target;
            BindingOperations.SetBinding(brush, VisualBrush.VisualProperty, binding);

            rect.Fill = brush;
            return rect;
        }
    }
}
