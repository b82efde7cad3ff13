/*
 * Provides two attached boolean flags for flow document text elements, Title and Emphasis, that
 * each give the element a style from resources when set to true.
 */
using System.Windows;
using System.Windows.Documents;

namespace Solvanex.UI.Behaviors
{
    public class FlowDocumentBehavior
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached("Title",
            typeof(bool), typeof(FlowDocumentBehavior), new PropertyMetadata(false, OnTitlePropertyChanged));

        public static void SetTitle(TextElement element, bool value)
        {
            element.SetValue(TitleProperty, value);
        }

        public static bool GetTitle(TextElement element)
        {
            return (bool)element.GetValue(TitleProperty);
        }

        private static void OnTitlePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var element = dependencyObject as TextElement;
            // Acts only on TextElement targets and only when the new value is true; FindResource
            // searches the element's resource chain and throws if the key is absent, and a
            // resource that is not a Style sets Style to null. Setting the flag back to false
            // leaves the assigned style in place.
            if (element != null && (bool)dependencyPropertyChangedEventArgs.NewValue)
                element.Style = element.FindResource("LocalHelpTitleStyle") as Style;
        }

        public static readonly DependencyProperty EmphasisProperty = DependencyProperty.RegisterAttached("Emphasis",
            typeof(bool), typeof(FlowDocumentBehavior), new PropertyMetadata(false, OnEmphasisPropertyChanged));

        public static void SetEmphasis(TextElement element, bool value)
        {
            element.SetValue(EmphasisProperty, value);
        }

        public static bool GetEmphasis(TextElement element)
        {
            return (bool)element.GetValue(EmphasisProperty);
        }

        private static void OnEmphasisPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var element = dependencyObject as TextElement;
            // Works like the Title handler with the emphasis key; when both flags are set on one
            // element, the one set last decides the style.
            if (element != null && (bool)dependencyPropertyChangedEventArgs.NewValue)
                element.Style = element.FindResource("LocalHelpEmphasisStyle") as Style;
        }
    }
}
