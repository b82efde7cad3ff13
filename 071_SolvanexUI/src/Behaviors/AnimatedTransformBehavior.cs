/*
 * Animates a framework element's RenderTransform when the bound AnimatedRenderTransform changes,
 * instead of switching it instantly. Each new value is expected to be a TransformGroup holding at
 * least one rotate, one scale and one translate transform. Old and new groups are split into those
 * parts, and a fresh group is installed whose rotate and translate parts are animated from the old
 * values to the new ones when the change is large enough. Otherwise the parts of the new group are
 * reused as they are. The ease is exponential and ease-out, over Duration.
 */
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PelveNex.Helpers;

namespace Solvanex.UI.Behaviors
{
   /// <summary>
   /// Provides animation capabilities to child rendering transforms.
   /// </summary>
   public class AnimatedTransformBehavior : Behavior<FrameworkElement>
   {
      private static readonly IEasingFunction EasingOut = new ExponentialEase { EasingMode = EasingMode.EaseOut };

      private const double ScaleAnimationThreshold = 0.1;
      /// <summary>
      /// This is compared with the squared length of the translation change, so only moves longer
      /// than about 707 units (the square root of 500000) are animated.
      /// </summary>
      private const double TranslationAnimationThreshold = 0.5 * 1000 * 1000;

      /// <summary>
      /// Each change runs PropertyChangedCallback, which animates from the old value to the new
      /// one.
      /// </summary>
      public static readonly DependencyProperty AnimatedRenderTransformProperty = DependencyProperty.Register("AnimatedRenderTransform",
                                                              typeof(Transform),
                                                              typeof(AnimatedTransformBehavior),
                                                              new PropertyMetadata(null, PropertyChangedCallback));

      public Transform AnimatedRenderTransform
      {
         get { return (Transform)GetValue(AnimatedRenderTransformProperty); }
         set { SetValue(AnimatedRenderTransformProperty, value); }
      }

      public Duration Duration
      {
         get;
         set;
      }

      protected override void OnAttached()
      {
         base.OnAttached();
         // A value set before attaching is applied directly, since AnimateRenderTransform does
         // nothing while AssociatedObject is null.
         if (AnimatedRenderTransform != null)
         {
            AssociatedObject.RenderTransform = AnimatedRenderTransform;
         }
      }

      private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
      {
         var animatedTransformBehavior = dependencyObject as AnimatedTransformBehavior;
         if (animatedTransformBehavior != null)
         {
            // Both values are cast to TransformGroup, so every value assigned to this property has
            // to be a TransformGroup or null.
            animatedTransformBehavior.AnimateRenderTransform((TransformGroup)dependencyPropertyChangedEventArgs.OldValue, (TransformGroup)dependencyPropertyChangedEventArgs.NewValue);
         }
      }

      private void AnimateRenderTransform(TransformGroup fromTransformGroup, TransformGroup toTransformGroup)
      {
         // Without an element or without both groups there is nothing to animate between. The new
         // group is applied directly when there is one.
         if (AssociatedObject == null
             || fromTransformGroup == null || toTransformGroup == null)
         {
            if (AssociatedObject != null && toTransformGroup != null)
            {
               AssociatedObject.RenderTransform = toTransformGroup;
            }
            return;
         }

         RotateTransform fromRotateTransform;
         ScaleTransform fromScaleTransform;
         TranslateTransform fromTranslateTransform;
         DecomposeTransform(fromTransformGroup, out fromRotateTransform, out fromScaleTransform, out fromTranslateTransform);

         RotateTransform toRotateTransform;
         ScaleTransform toScaleTransform;
         TranslateTransform toTranslateTransform;
         DecomposeTransform(toTransformGroup, out toRotateTransform, out toScaleTransform, out toTranslateTransform);

         var rotationAnimation = ShouldAnimateRotation(fromRotateTransform, toRotateTransform);
         var scaleAnimation = ShouldAnimateScale(fromScaleTransform, toScaleTransform);
         var translationAnimation = ShouldAnimateTranslation(fromTranslateTransform, toTranslateTransform);

         var animationTransformGroup = new TransformGroup();
         // A part being animated gets a new transform with the target centre and starts at the old
         // value. A part that is not animated keeps the new group's own transform.
         var animationRotateTransform = rotationAnimation ? new RotateTransform { CenterX = toRotateTransform.CenterX, CenterY = toRotateTransform.CenterY } : toRotateTransform;
         var animationScaleTransform = scaleAnimation ? new ScaleTransform { CenterX = toScaleTransform.CenterX, CenterY = toScaleTransform.CenterY }
                                                      : toScaleTransform;
         var animationTranslateTransform = translationAnimation ? new TranslateTransform() : toTranslateTransform;
         // TransformGroup applies its children in order: rotation first, then scale, then
         // translation.
         animationTransformGroup.Children.Add(animationRotateTransform);
         animationTransformGroup.Children.Add(animationScaleTransform);
         animationTransformGroup.Children.Add(animationTranslateTransform);
         // The element shows the animation group rather than the new group. Once the animations
         // finish, this group's parts hold the target values.
         AssociatedObject.RenderTransform = animationTransformGroup;

         if (rotationAnimation)
         {
            AnimateProperty(animationRotateTransform, RotateTransform.AngleProperty, fromRotateTransform.Angle, toRotateTransform.Angle, Duration, EasingOut);
         }
         if (translationAnimation)
         {
            AnimateProperty(animationTranslateTransform, TranslateTransform.XProperty, fromTranslateTransform.X, toTranslateTransform.X, Duration, EasingOut);
            AnimateProperty(animationTranslateTransform, TranslateTransform.YProperty, fromTranslateTransform.Y, toTranslateTransform.Y, Duration, EasingOut);
         }
      }

      private void DecomposeTransform(TransformGroup transformGroup, out RotateTransform rotateTransform, out ScaleTransform scaleTransform, out TranslateTransform translateTransform)
      {
         // First takes the first child of each kind, so a group without a translate, scale or
         // rotate transform fails here.
         translateTransform = transformGroup.Children.OfType<TranslateTransform>().First();
         scaleTransform = transformGroup.Children.OfType<ScaleTransform>().First();
         rotateTransform = transformGroup.Children.OfType<RotateTransform>().First();
      }

      private DoubleAnimation AnimateProperty(Animatable element, DependencyProperty property, double from, double to, Duration duration, IEasingFunction easingFunction)
      {
         var animation = new DoubleAnimation(from, to, duration) { EasingFunction = easingFunction };
         element.BeginAnimation(property, animation);
         return animation;
      }

      private bool ShouldAnimateTranslation(TranslateTransform from, TranslateTransform to)
      {
         // Example: moving from (0,0) to (600,400) gives 360000 + 160000 = 520000 and animates,
         // while moving to (500,400) gives 410000 and jumps directly.
         return ((new Point(from.X, from.Y) - new Point(to.X, to.Y)).LengthSquared > TranslationAnimationThreshold);
      }

      private bool ShouldAnimateRotation(RotateTransform from, RotateTransform to)
      {
         return from.Angle.IsDifferentThan(to.Angle, 0.0001);
      }

      private bool ShouldAnimateScale(ScaleTransform from, ScaleTransform to)
      {
         return false;
      }
   }
}
