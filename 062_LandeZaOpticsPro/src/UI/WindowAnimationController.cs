/*
 * Animates a still copy of a window into a screen rectangle. The window is rendered into a bitmap,
 * and a borderless, top-most window showing that bitmap is placed over it. One storyboard then
 * moves, resizes and fades that copy over 400 ms and closes it. The window passed in is only read,
 * never moved or closed here.
 */
namespace LandeZa.OpticsPro.UI
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using LandeZa.OpticsPro.Interfaces;

    /// <summary>
    /// Shrinks a picture of a closing window into a screen area (the export window into the export
    /// queue button), then closes the picture.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class WindowAnimationController : IWindowAnimationController
    {
        private static readonly Duration MinimizeDuration = new Duration(TimeSpan.FromMilliseconds(400));

        public void AnimateMinimize(Window window, Rect screenArea)
        {
            // The cast truncates the size, so 800.7 by 600.4 units gives an 800 by 600 bitmap; at
            // 96 DPI one bitmap pixel stands for one unit.
            var snapshot = new RenderTargetBitmap((int)window.ActualWidth, (int)window.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            snapshot.Render(window);
            // AllowsTransparency is only allowed with WindowStyle.None; Stretch.Fill makes the
            // picture follow the shrinking width and height.
            var ghost = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                Left = window.Left,
                Top = window.Top,
                Width = window.ActualWidth,
                Height = window.ActualHeight,
                Content = new Image { Source = snapshot, Stretch = Stretch.Fill },
            };
            var storyboard = new Storyboard();
            AddAnimation(storyboard, Window.LeftProperty, screenArea.Left);
            AddAnimation(storyboard, Window.TopProperty, screenArea.Top);
            AddAnimation(storyboard, FrameworkElement.WidthProperty, screenArea.Width);
            AddAnimation(storyboard, FrameworkElement.HeightProperty, screenArea.Height);
            // Opacity ends at 0.2, not 0; the copy disappears when Completed closes it.
            AddAnimation(storyboard, UIElement.OpacityProperty, 0.2);
            storyboard.Completed += (sender, e) => ghost.Close();
            ghost.Show();
            // None of the animations sets its own target, so beginning with the ghost as
            // containing object makes it the target of all five.
            storyboard.Begin(ghost);
        }

        private static void AddAnimation(Storyboard storyboard, DependencyProperty property, double to)
        {
            // Without a From value each animation starts at the property's current value, so the
            // copy starts exactly where the window is.
            var animation = new DoubleAnimation(to, MinimizeDuration);
            Storyboard.SetTargetProperty(animation, new PropertyPath(property));
            storyboard.Children.Add(animation);
        }
    }
}
