using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelveNex.UI
{
    /// <summary>
    /// Textbox to enter number, we can restrict the number to have a min and a max value, the number of digit after the decimal point
    /// and if the number is  decimal or integer, for higher format with negative value the use should change it himself but should be easebl to add
    /// </summary>
    public class LandeZaNumericBox : TextBox
    {
        /// <summary>
        /// Holds the result of the last text check; Validate only commits the text to EditValue
        /// while this is true.
        /// </summary>
        private bool isValidValue = true;

        /// <summary>
        /// true while the edit value is updated from the text
        /// </summary>
        private bool isInternalUpdate;

        #region dependency properties

        /// <summary>
        /// BackgroundBrush dependency property registration
        /// </summary>
        public static readonly DependencyProperty BackgroundBrushProperty =
            DependencyProperty.Register("BackgroundBrush", typeof(Brush), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// Get or set BackgroundBrush of control
        /// </summary>
        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }

        /// <summary>
        /// DigitAfterDecimalPoint dependency property registration
        /// </summary>
        public static readonly DependencyProperty DigitAfterDecimalPointProperty =
            DependencyProperty.Register("DigitAfterDecimalPoint", typeof(int), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(2, DigitAfterDecimalPoint_Changed));

        /// <summary>
        /// Get or set int - dégit after decimal point of numeric box control
        /// </summary>
        public int DigitAfterDecimalPoint
        {
            get { return (int)GetValue(DigitAfterDecimalPointProperty); }
            set { SetValue(DigitAfterDecimalPointProperty, value); }
        }

        /// <summary>
        /// EditValue dependency property registration
        /// </summary>
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(double), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(0.0, EditValue_Changed));

        /// <summary>
        /// Get or set EditValue of LandeZaNumeric
        /// </summary>
        public double EditValue
        {
            get { return (double)GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        /// <summary>
        /// ErrorBackgroundBrush dependency property registration
        /// </summary>
        public static readonly DependencyProperty ErrorBackgroundBrushProperty =
            DependencyProperty.Register("ErrorBackgroundBrush", typeof(Brush), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Red)));

        /// <summary>
        /// Get or set ErrorBackgroud of LandeZaNumericBox
        /// </summary>
        public Brush ErrorBackgroundBrush
        {
            get { return (Brush)GetValue(ErrorBackgroundBrushProperty); }
            set { SetValue(ErrorBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// InsertedSymbol dependency property registration
        /// </summary>
        public static readonly DependencyProperty InsertedSymbolProperty =
            DependencyProperty.Register("InsertedSymbol", typeof(string), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(string.Empty, InsertedSymbol_Changed));

        /// <summary>
        /// Get or set InsertedSymbol generaly used to add some unit for the numeric box
        /// </summary>
        public string InsertedSymbol
        {
            get { return (string)GetValue(InsertedSymbolProperty); }
            set { SetValue(InsertedSymbolProperty, value); }
        }

        /// <summary>
        /// Maximum dependency property registration
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(double.NaN, Maximum_Changed));

        /// <summary>
        /// Get or set the maximum of the numeric
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Minimum dependency property registration
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(double.NaN, Minimum_Changed));

        /// <summary>
        /// Get or set the minimum of the numeric
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// NumericType dependency property registration
        /// </summary>
        public static readonly DependencyProperty NumericTypeProperty =
            DependencyProperty.Register("NumericType", typeof(NumericFormat), typeof(LandeZaNumericBox), new FrameworkPropertyMetadata(NumericFormat.Decimal, NumericType_Changed));

        /// <summary>
        /// Get or set the numeric type, by default Decimal
        /// </summary>
        public NumericFormat NumericType
        {
            get { return (NumericFormat)GetValue(NumericTypeProperty); }
            set { SetValue(NumericTypeProperty, value); }
        }
        #endregion dependency properties

        #region public methods
        /// <summary>
        /// This  method format the number according to the type, insert the needed symbol and apply the number of digit
        /// after the decimal point
        /// </summary>
        /// <param name="editValue">the number value</param>
        /// <returns>a string that represent the value of number</returns>
        public static string FormatEditValueToText(double editValue, string symbol, NumericFormat type, int digitNumber)
        {
            string tmpText = string.Empty;

            // handle infinity
            if (double.IsInfinity(editValue))
            {
                // Infinity is shown without the symbol; ValidateTextInternal accepts this exact
                // text only while EditValue is infinite.
                tmpText = "∞";
            }
            else
            {
                if (type == NumericFormat.Integer)
                {
                    // F0 rounds to a whole number, so 2.5 can show as "3" followed by the symbol.
                    tmpText = string.Format("{0:F0}{1}", editValue, symbol);
                }
                else
                {
                    // Builds a format string such as "{0:F2}" so that the precision follows
                    // DigitAfterDecimalPoint.
                    string format = string.Format("{{0:F{0}}}", digitNumber);
                    tmpText = string.Format(format + "{1}", editValue, symbol);
                }
            }

            return tmpText;
        }

        /// <summary>
        /// validate the input parameter and update the background
        /// </summary>
        /// <param name="textInput">the text to validate</param>
        public void UpdateValidate(string textInput)
        {
            isValidValue = ValidateTextInternal(textInput);

            UpdateBackground(isValidValue);
        }
        #endregion public methods

        #region private methods

        /// <summary>
        /// round the value with the precision
        /// </summary>
        /// <param name="value">the value to round</param>
        /// <returns>a value round</returns>
        protected double RoundValue(double value)
        {
            // Truncates toward zero rather than rounding: with 2 digits, 3.149 becomes 314.9, then
            // 314, then 3.14, and -3.149 becomes -3.14.
            double scale = Math.Pow(10.0, DigitAfterDecimalPoint);
            double scaledValue = value * scale;
            // A value that already has the display precision is kept as it is; any other value is
            // truncated.
            double wholeValue = Math.Round(scaledValue);
            if (wholeValue / scale != value)
            {
                wholeValue = Math.Truncate(scaledValue);
            }

            return wholeValue / scale;
        }

        /// <summary>
        /// Called when got focus done
        /// </summary>
        /// <param name="e">the event args</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if (!string.IsNullOrEmpty(InsertedSymbol))
            {
                // The unit is stripped while editing so the user types only the number; Validate
                // puts it back when the box is left.
                Text = Text.Replace(InsertedSymbol, string.Empty);
            }

            // Selects the whole text so the first keystroke replaces the old value.
            SelectionStart = 0;
            SelectionLength = Text.Length;
        }

        /// <summary>
        /// Called when component Initialized
        /// </summary>
        /// <param name="e">the event args</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // EditValue may have been set before the template existed, so the text is built again
            // from the current properties.
            Text = FormatEditValueToText(EditValue, InsertedSymbol, NumericType, DigitAfterDecimalPoint);
            Background = BackgroundBrush;
        }

        /// <summary>
        /// Called when lost Focus
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            Validate();
        }


        /// <summary>
        /// Called when the key up
        /// </summary>
        /// <param name="e">the event arg</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if ((e.Key == Key.Return) || (e.Key == Key.Enter))
            {
                Validate();
            }

        }

        /// <summary>
        /// Validate that the entering value is valid
        /// </summary>
        private void Validate()
        {
            if (isValidValue)
            {
                double numVal;

                // Uses the current culture for parsing, the same culture that supplies the decimal
                // separator in ValidateTextInternal.
                string valueToParse = Text;
                if (!string.IsNullOrEmpty(InsertedSymbol))
                {
                    valueToParse = valueToParse.Replace(InsertedSymbol, string.Empty);
                }
                if (double.TryParse(valueToParse, out numVal))
                {
                    // The flag stops EditValue_Changed from rewriting Text while the user's value
                    // is being committed.
                    isInternalUpdate = true;
                    EditValue = numVal;
                    isInternalUpdate = false;
                }
            }

            // Always reformats, so invalid text falls back to the last accepted EditValue and the
            // background is reset.
            Text = FormatEditValueToText(EditValue, InsertedSymbol, NumericType, DigitAfterDecimalPoint);
            Background = BackgroundBrush;
        }

        /// <summary>
        /// Called when the OnTextChanged
        /// </summary>
        /// <param name="e">the event argument</param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // Every keystroke is checked, so the background turns to the error brush as soon as
            // the text is out of range or badly formed.
            UpdateValidate(Text);
        }

        /// <summary>
        /// According to the isValid parameter, update background
        /// </summary>
        /// <param name="isValid">is the parameter valid</param>
        protected virtual void UpdateBackground(bool isValid)
        {
            Background = isValid ? BackgroundBrush : ErrorBackgroundBrush;
        }

        /// <summary>
        /// return true if the text respect the rule, else false
        /// </summary>
        /// <param name="text">the value to test</param>
        /// <returns>have we a valid value</returns>
        protected virtual bool ValidateTextInternal(string text)
        {
            // handle infinity
            if (text == "∞")
            {
                return double.IsInfinity(EditValue);
            }

            int index;
            if (!string.IsNullOrEmpty(InsertedSymbol))
            {
                // The symbol is removed only when it ends the text; a symbol elsewhere is left for
                // the parse to reject.
                index = text.LastIndexOf(InsertedSymbol);
                if ((index != -1) && (index == (text.Length - InsertedSymbol.Length)))
                {
                    text = text.Substring(0, index);
                }
            }

            // we should not found a decimal separtor char if the type is integer
            if (NumericType == NumericFormat.Integer)
            {
                // Only the separator is checked here; the range and parse checks follow below.
                if (text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
                {
                    return false;
                }
            }

            // only one decimal separator
            else if (text.Contains(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
            {
                int lastIndex;

                index = text.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                lastIndex = text.LastIndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

                // More than one separator makes the text invalid even before parsing.
                if (index != lastIndex)
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(InsertedSymbol))
            {
                text = text.Replace(InsertedSymbol, string.Empty);
            }

            double val;
            if (double.TryParse(text, out val))
            {
                // range check
                if (!double.IsNaN(Minimum))
                {
                    // The bounds are truncated to the display precision, so a minimum of 0.005
                    // with 2 digits allows 0.00.
                    if (val < RoundValue(Minimum))
                    {
                        return false;
                    }
                }

                // NaN means no bound, which is the default for both Minimum and Maximum.
                if (!double.IsNaN(Maximum))
                {
                    if (val > RoundValue(Maximum))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called when the edit value change
        /// </summary>
        /// <param name="obj">the numeric</param>
        /// <param name="e">the event args</param>
        private static void EditValue_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LandeZaNumericBox numericBox = obj as LandeZaNumericBox;
            // A change made from outside rewrites the text; a change made by Validate only clears
            // the flag.
            if (!numericBox.isInternalUpdate)
            {
                numericBox.Text = FormatEditValueToText((double)e.NewValue, numericBox.InsertedSymbol, numericBox.NumericType, numericBox.DigitAfterDecimalPoint);
                // An external value outside Minimum or Maximum is still shown, but with the error
                // background.
                numericBox.UpdateValidate(numericBox.Text);
            }
            else
            {
                numericBox.isInternalUpdate = false;
            }
        }


        /// <summary>
        /// Called when digit after decimal point change
        /// </summary>
        /// <param name="obj">the numeric</param>
        /// <param name="e">the event args</param>
        private static void DigitAfterDecimalPoint_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LandeZaNumericBox numericBox = obj as LandeZaNumericBox;

            // The text is checked again because the rule it depends on has changed; the text
            // itself is not reformatted.
            numericBox.UpdateValidate(numericBox.Text);
        }

        /// <summary>
        /// Called when insert symbol change
        /// </summary>
        /// <param name="obj">the numeric box</param>
        /// <param name="e">the event args</param>
        private static void InsertedSymbol_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LandeZaNumericBox numericBox = obj as LandeZaNumericBox;

            numericBox.UpdateValidate(numericBox.Text);
        }

        /// <summary>
        /// Called when max value change
        /// </summary>
        /// <param name="obj">the numeric box</param>
        /// <param name="e">the event args</param>
        private static void Maximum_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LandeZaNumericBox numericBox = obj as LandeZaNumericBox;

            numericBox.UpdateValidate(numericBox.Text);
        }

        /// <summary>
        /// Called when min value change
        /// </summary>
        /// <param name="obj">the numeric box</param>
        /// <param name="e">the event args</param>
        private static void Minimum_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LandeZaNumericBox numericBox = obj as LandeZaNumericBox;

            numericBox.UpdateValidate(numericBox.Text);
        }

        /// <summary>
        /// Called when numeric type change
        /// </summary>
        /// <param name="obj">the numeric box</param>
        /// <param name="e">the event args</param>
        private static void NumericType_Changed(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LandeZaNumericBox numericBox = obj as LandeZaNumericBox;

            numericBox.UpdateValidate(numericBox.Text);
        }
        #endregion private methods
    }
}
