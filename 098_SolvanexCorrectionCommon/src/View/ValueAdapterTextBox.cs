using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Solvanex.Correction.Common.View
{
    /// <summary>
    /// What a <see cref="ValueAdapterTextBox"/> lets the user type.
    /// </summary>
    public enum TextValidator
    {
        None,

        /// <summary>A number being typed: an optional sign, digits and one decimal separator.</summary>
        FloatFormatValidator
    }

    /// <summary>
    /// The text box of a <see cref="ValueAdapterControl"/>: it shows the bound value in the
    /// adapter's format while it has no focus, and on Enter or when it loses the focus reads the
    /// entry through the adapter (range, default, decimals) before the binding takes it; an entry
    /// that is not a number gives the bound value back. Escape gives the bound value back too.
    /// </summary>
    public class ValueAdapterTextBox : TextBox
    {
        public static readonly DependencyProperty PreviewTextValidatorProperty = DependencyProperty.Register("PreviewTextValidator", typeof(TextValidator), typeof(ValueAdapterTextBox), new FrameworkPropertyMetadata(TextValidator.None));

        private bool isFormatting;

        public TextValidator PreviewTextValidator
        {
            get { return (TextValidator)GetValue(PreviewTextValidatorProperty); }
            set { SetValue(PreviewTextValidatorProperty, value); }
        }

        /// <summary>
        /// The culture the text's binding converts with.
        /// </summary>
        private CultureInfo Culture
        {
            get { return Language.GetSpecificCulture(); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (PreviewTextValidator == TextValidator.FloatFormatValidator && !string.IsNullOrEmpty(e.Text))
            {
                string text = SelectionLength > 0 ? Text.Remove(SelectionStart, SelectionLength) : Text;
                text = text.Insert(CaretIndex > text.Length ? text.Length : CaretIndex, e.Text);
                string separator = Regex.Escape(Culture.NumberFormat.NumberDecimalSeparator);
                if (!Regex.IsMatch(text, @"^[-+]?\d*(" + separator + @"\d*)?$"))
                {
                    e.Handled = true;
                }
            }

            base.OnPreviewTextInput(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Commit();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                GetBindingExpression(TextProperty)?.UpdateTarget();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Runs before the binding's own update on LostFocus, so the binding takes the read entry.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            Commit();
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>
        /// A value set from outside (the binding, the slider) is shown in the adapter's format.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            ValueAdapterControl adapter;
            double value;
            if (!isFormatting && !IsKeyboardFocused && (adapter = FindAdapter()) != null && adapter.TryParseValue(Text, Culture, out value))
            {
                SetText(adapter.FormatValue(value, Culture));
            }
        }

        private void Commit()
        {
            ValueAdapterControl adapter = FindAdapter();
            double value;
            if (adapter == null)
            {
                GetBindingExpression(TextProperty)?.UpdateSource();
            }
            else if (adapter.TryParseValue(Text, Culture, out value))
            {
                SetText(adapter.FormatValue(value, Culture));
                GetBindingExpression(TextProperty)?.UpdateSource();
            }
            else
            {
                GetBindingExpression(TextProperty)?.UpdateTarget();
            }
        }

        private void SetText(string text)
        {
            if (text != Text)
            {
                isFormatting = true;
                SetCurrentValue(TextProperty, text);
                isFormatting = false;
            }
        }

        private ValueAdapterControl FindAdapter()
        {
            DependencyObject current = this;
            while (current != null && !(current is ValueAdapterControl))
            {
                current = LogicalTreeHelper.GetParent(current) ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null);
            }

            return (ValueAdapterControl)current;
        }
    }
}
