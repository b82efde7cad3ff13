/*
 * Replaces an Expander's instant show and hide of its content with an eased animation of the
 * content's MaxHeight, MaxWidth or both, as chosen by Orientation. The template part named
 * ExpandSite is found once and cached. The behavior then sets ExpandSite's Visibility itself: it
 * is made visible before each animation starts and is given its final visibility when the
 * animation completes. Collapsing shrinks the content from its current size to zero. Expanding
 * grows it from zero to its desired size, with width and height swapped when a layout rotation
 * turns the content sideways.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PelveNex.Helpers;

namespace Solvanex.UI.Behaviors
{
   public class AnimatedExpanderBehavior : Behavior<Expander>
   {
      /// <summary>
      /// Flags enum: Both is Horizontal | Vertical, so HasFlag(Vertical) is true for both Vertical
      /// and Both.
      /// </summary>
      [Flags]
      public enum AnimationOrientation
      {
         Horizontal = 0x1,
         Vertical = 0x2,
         Both = 0x3
      }

      private static readonly IEasingFunction EasingIn = new QuarticEase(){ EasingMode = EasingMode.EaseIn };
      private static readonly IEasingFunction EasingOut = new QuarticEase(){ EasingMode = EasingMode.EaseOut };

      /// <summary>
      /// Cache of the template's ExpandSite element; it stays null, and is looked up again on the
      /// next call, while the template has no such part.
      /// </summary>
      private FrameworkElement expandSite;

      public Duration Duration
      {
         get;
         set;
      }

      public AnimationOrientation Orientation
      {
         get;
         set;
      }

      protected override void OnAttached()
      {
         base.OnAttached();

         AssociatedObject.Collapsed += OnCollapsed;
         AssociatedObject.Expanded += OnExpanded;
         AssociatedObject.Loaded += OnLoaded;
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();

         AssociatedObject.Collapsed -= OnCollapsed;
         AssociatedObject.Expanded -= OnExpanded;
         AssociatedObject.Loaded -= OnLoaded;
      }

      private void OnLoaded(object sender, RoutedEventArgs args)
      {
         // Runs once. Unsubscribing first means a reload does not hide the site again.
         AssociatedObject.Loaded -= OnLoaded;

         if (AssociatedObject.IsExpanded)
         {
            return;
         }

         // Applying the template first makes sure ExpandSite exists before the lookup. An Expander
         // that starts collapsed then has its site hidden through a local value, which the
         // animations later change.
         AssociatedObject.ApplyTemplate();
         var site = GetExpandSite();
         if (site != null)
         {
            site.Visibility = Visibility.Collapsed;
         }
      }


      private FrameworkElement GetExpandSite()
      {
         return expandSite ?? (expandSite = AssociatedObject.Template.FindName("ExpandSite", AssociatedObject) as FrameworkElement);
      }

      private void OnCollapsed(object sender, RoutedEventArgs e)
      {
         // Expanded and Collapsed bubble up from nested expanders, so only events raised by this
         // Expander itself are handled.
         if (!e.OriginalSource.Equals(AssociatedObject))
         {
            return;
         }

         var content = AssociatedObject.Content as FrameworkElement;
         var expandSite = GetExpandSite();
         if (content == null || expandSite == null)
         {
            return;
         }

         // The site must stay visible while the content shrinks. The completion handler in
         // AnimateProperty collapses it afterwards.
         expandSite.Visibility = Visibility.Visible;

         if (Orientation.HasFlag(AnimationOrientation.Vertical))
         {
            AnimateProperty(content, FrameworkElement.MaxHeightProperty, content.ActualHeight, 0, Duration, EasingIn, Visibility.Collapsed);
         }
         if (Orientation.HasFlag(AnimationOrientation.Horizontal))
         {
            AnimateProperty(content, FrameworkElement.MaxWidthProperty, content.ActualWidth, 0, Duration, EasingIn, Visibility.Collapsed);
         }
      }

      private void OnExpanded(object sender, RoutedEventArgs e)
      {
         if (!e.OriginalSource.Equals(AssociatedObject))
         {
            return;
         }

         var content = AssociatedObject.Content as FrameworkElement;
         var expandSite = GetExpandSite();
         if (content == null || expandSite == null)
         {
            return;
         }

         // Content that has not been measured yet, for example while the site was collapsed,
         // reports a zero desired size. An unconstrained Measure gives a real target size to grow
         // to.
         if (content.DesiredSize.Width.IsEqualTo(0.0, 0.0001) || content.DesiredSize.Height.IsEqualTo(0.0, 0.0001))
         {
            content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
         }
         expandSite.Visibility = Visibility.Visible;

         // An angle of 90 or 270 gives 90 here, which means the content is laid out sideways, so
         // its desired width becomes the height target and its desired height the width target.
         var isSideWaysContent = GetRotationAngle(content) % 180 == 90;
         if (Orientation.HasFlag(AnimationOrientation.Vertical))
         {
            AnimateProperty(content, FrameworkElement.MaxHeightProperty, 0, isSideWaysContent ? content.DesiredSize.Width : content.DesiredSize.Height, Duration, EasingOut, Visibility.Visible);
         }
         if (Orientation.HasFlag(AnimationOrientation.Horizontal))
         {
            AnimateProperty(content, FrameworkElement.MaxWidthProperty, 0, isSideWaysContent ? content.DesiredSize.Height : content.DesiredSize.Width, Duration, EasingOut, Visibility.Visible);
         }
      }

      private void AnimateProperty(FrameworkElement element, DependencyProperty property, double from, double to, Duration duration, IEasingFunction easingFunction, Visibility? finalVisibility = null)
      {
         // The completion handler unsubscribes itself and sets the cached expandSite's visibility.
         // It then removes the animation, so the Max property returns to its base value instead of
         // holding the animated end value.
         var animation = new DoubleAnimation(from, to, duration){ EasingFunction = easingFunction };
         EventHandler handler = null;
         handler = (o, args) =>
         {
            animation.Completed -= handler;
            if (finalVisibility != null)
            {
               expandSite.Visibility = finalVisibility.Value;
            }

            // Stop animation to avoid multiples resizing. Meaningful when expanding/collapsing multiple times the control.
            element.BeginAnimation(property, null);
         };
         animation.Completed += handler;

         element.BeginAnimation(property, animation);
      }

      private int GetRotationAngle(FrameworkElement element)
      {
         var rotateTransform = element.LayoutTransform as RotateTransform;
         if (rotateTransform != null)
         {
            return (int)rotateTransform.Angle;
         }

         var transformGroup = element.LayoutTransform as TransformGroup;
         if (transformGroup != null)
         {
            return (int)transformGroup.Children.OfType<RotateTransform>().Sum(x => x.Angle);
         }

         return 0;
      }
   }
}
