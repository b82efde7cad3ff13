/*
 * Declares five attached properties that any DependencyObject can carry: an image source, a
 * height, a width, a control template and a visibility. None has a change callback, so setting one
 * only stores the value on the target object. Whatever reads them, through the static getters or a
 * binding to the attached property, decides how they are used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvanex.UI.Behaviors
{
    /// <summary>
    /// No instance is needed: each value is stored on the object it is attached to, not on an
    /// ImageControl.
    /// </summary>
    public class ImageControl : DependencyObject
    {
        /// <summary>
        /// Registered with metadata that has no flags and no callback, like the other properties
        /// here, so a change does not by itself trigger layout or rendering.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.RegisterAttached("Image",
                typeof(ImageSource),
                typeof(ImageControl), new FrameworkPropertyMetadata((ImageSource)null));

        public static ImageSource GetImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ImageProperty);
        }

        public static void SetImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageProperty, value);
        }


        /// <summary>
        /// Height and Width default to NaN, the value WPF uses for an unset element size, so
        /// passing the default straight to an element's Height or Width leaves that element sized
        /// automatically.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.RegisterAttached("Height",
                typeof(double),
                typeof(ImageControl), new FrameworkPropertyMetadata(double.NaN));

        public static double GetHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(HeightProperty);
        }

        public static void SetHeight(DependencyObject obj, double value)
        {
            obj.SetValue(HeightProperty, value);
        }


        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached("Width",
                typeof(double),
                typeof(ImageControl), new FrameworkPropertyMetadata(double.NaN));

        public static double GetWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(WidthProperty);
        }

        public static void SetWidth(DependencyObject obj, double value)
        {
            obj.SetValue(WidthProperty, value);
        }
        
        public static readonly DependencyProperty TemplateProperty =
            DependencyProperty.RegisterAttached("Template",
                typeof(ControlTemplate),
                typeof(ImageControl), new FrameworkPropertyMetadata((ControlTemplate)null));

        public static ControlTemplate GetTemplate(DependencyObject obj)
        {
            return (ControlTemplate)obj.GetValue(TemplateProperty);
        }

        public static void SetTemplate(DependencyObject obj, ControlTemplate value)
        {
            obj.SetValue(TemplateProperty, value);
        }
        
        /// <summary>
        /// Stores a Visibility.
        /// </summary>
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.RegisterAttached("Visibility",
                typeof(Visibility),
                typeof(ImageControl), new PropertyMetadata(Visibility.Visible));

        public static Visibility GetVisibility(DependencyObject obj)
        {
            return (Visibility)obj.GetValue(VisibilityProperty);
        }

        public static void SetVisibility(DependencyObject obj, Visibility value)
        {
            obj.SetValue(VisibilityProperty, value);
        }
        
    }
}
