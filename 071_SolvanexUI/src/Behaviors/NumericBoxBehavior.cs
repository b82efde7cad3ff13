/*
 * Attached properties turn a TextBox into a numeric editor. Value holds the committed number, Text
 * shows it formatted by StringFormat plus a Symbol suffix while unfocused, and IsValid reports
 * whether the text parses as a double. Changing Symbol or StringFormat from its previous value
 * registers the box, but its input handlers are hooked only once a parent Window is found, and
 * they are unhooked when that window closes or the box unloads. Text flows to Value on Enter or
 * focus loss, clamped to Minimum and Maximum, and Value flows back to Text through
 * InternalUpdateText. The static previousValue and isInternalUpdate are shared by every registered
 * box.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solvanex.UI.Helpers;
using PelveNex.Helpers;

namespace Solvanex.UI.Behaviors
{
    public static class NumericBoxBehavior
    {
        /// <summary>
        /// Maps each registered box to its parent window; a null value means the box is registered
        /// but no window was found yet, so its input handlers are not attached.
        /// </summary>
        private static readonly Dictionary<TextBox, Window> ListOfTextBoxes = new Dictionary<TextBox, Window>();

        /// <summary>
        /// Value shown when a box last gained focus, compared in OnLostFocus to skip committing
        /// unedited text; any box gaining focus overwrites it.
        /// </summary>
        private static double previousValue;
        private static bool isInternalUpdate;

        #region Symbol dependency property

        public static readonly DependencyProperty SymbolProperty = DependencyProperty.RegisterAttached("Symbol", typeof(string), typeof(NumericBoxBehavior), new UIPropertyMetadata(string.Empty, OnSymbolChanged));

        public static string GetSymbol(Control control)
        {
            return (string)control.GetValue(SymbolProperty);
        }

        public static void SetSymbol(Control control, string value)
        {
            control.SetValue(SymbolProperty, value);
        }

        private static void OnSymbolChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (depObj is TextBox textBox)
            {
                // Setting the default empty string fires no callback, so it neither reformats nor
                // registers the box.
                InternalUpdateText(textBox);
                RegisterTextBoxEvents(textBox);
            }
        }

        #endregion
        #region StringFormat dependency property

        /// <summary>
        /// Used as a composite format for string.Format, so it needs a {0} placeholder; a bare "F2"
        /// would display the literal text F2.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.RegisterAttached("StringFormat", typeof(string), typeof(NumericBoxBehavior), new PropertyMetadata(string.Empty, OnStringFormatChanged));

        public static string GetStringFormat(Control control)
        {
            return (string)control.GetValue(StringFormatProperty);
        }

        public static void SetStringFormat(Control control, string value)
        {
            control.SetValue(StringFormatProperty, value);
        }

        private static void OnStringFormatChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is TextBox textBox)
            {
                InternalUpdateText(textBox);
                RegisterTextBoxEvents(textBox);
            }
        }

        #endregion
        #region Minimum dependency property

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.RegisterAttached("Minimum", typeof(double), typeof(NumericBoxBehavior), new UIPropertyMetadata(double.MinValue, OnMinMaxChanged));

        public static double GetMinimum(Control control)
        {
            return (double)control.GetValue(MinimumProperty);
        }

        public static void SetMinimum(Control control, double value)
        {
            control.SetValue(MinimumProperty, value);
        }

        #endregion
        #region Maximum dependency property

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.RegisterAttached("Maximum", typeof(double), typeof(NumericBoxBehavior), new UIPropertyMetadata(double.MaxValue, OnMinMaxChanged));

        public static double GetMaximum(Control control)
        {
            return (double)control.GetValue(MaximumProperty);
        }

        public static void SetMaximum(Control control, double value)
        {
            control.SetValue(MaximumProperty, value);
        }

        private static void OnMinMaxChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (depObj is TextBox textBox)
            {
                // Minimum and Maximum only clamp committed values; here validity is rechecked from
                // the stored Value's round-trip text, which parses back for a finite value and so
                // sets IsValid to true.
                UpdateValidaty(textBox, GetValue(textBox).ToString("R", CultureInfo.CurrentCulture));
            }
        }

        #endregion


        #region UseDefaultUndoRedo dependency property

        public static readonly DependencyProperty UseDefaultUndoRedoProperty = DependencyProperty.RegisterAttached("UseDefaultUndoRedo", typeof(bool), typeof(NumericBoxBehavior), new UIPropertyMetadata(true, OnUseDefaultUndoRedoChanged));

        public static bool GetUseDefaultUndoRedo(Control control)
        {
            return (bool)control.GetValue(UseDefaultUndoRedoProperty);
        }

        public static void SetUseDefaultUndoRedo(Control control, bool value)
        {
            control.SetValue(UseDefaultUndoRedoProperty, value);
        }

        private static void OnUseDefaultUndoRedoChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (depObj is TextBox ctrl)
            {
                bool useDefaultUndo = (bool)e.NewValue;

                // When false, Ctrl+Y and Ctrl+Z are bound to ApplicationCommands.NotACommand, so
                // the gestures reach a command that does nothing instead of the box's undo and
                // redo. Setting false twice adds the pair twice; the removal branch drops every
                // matching copy.
                List<InputBinding> listBinding = new[] { Key.Y, Key.Z }.Select(k => new InputBinding(ApplicationCommands.NotACommand, new KeyGesture(k, ModifierKeys.Control))).ToList();

                if (!useDefaultUndo)
                {
                    ctrl.InputBindings.AddRange(listBinding);
                }
                else
                {
                    // Removal finds the stored bindings by command and gesture, since
                    // InputBindingCollection matches by reference.
                    ctrl.InputBindings.OfType<InputBinding>()
                        .Where(ib => ib.Command == ApplicationCommands.NotACommand && ib.Gesture is KeyGesture kg
                                     && kg.Modifiers == ModifierKeys.Control && (kg.Key == Key.Y || kg.Key == Key.Z))
                        .ToList().ForEach(ib => ctrl.InputBindings.Remove(ib));
                }
            }
        }
        #endregion


        #region Value dependency property

        /// <summary>
        /// Defaults to double.MaxValue; every change rewrites the text through UpdateValue, whether
        /// it comes from a binding or from InternalUpdateValue.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(double), typeof(NumericBoxBehavior), new UIPropertyMetadata(double.MaxValue, OnValueChanged));

        public static double GetValue(Control control)
        {
            return (double)control.GetValue(ValueProperty);
        }

        public static void SetValue(Control control, double value)
        {
            control.SetValue(ValueProperty, value);
        }

        private static void OnValueChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            UpdateValue(depObj as TextBox, (double)e.NewValue);
        }

        #endregion

        #region IsValid dependency property

        public static readonly DependencyProperty IsValidProperty = DependencyProperty.RegisterAttached("IsValid", typeof(bool), typeof(NumericBoxBehavior), new UIPropertyMetadata(true));

        public static bool GetIsValid(Control control)
        {
            return (bool)control.GetValue(IsValidProperty);
        }

        public static void SetIsValid(Control control, bool value)
        {
            control.SetValue(IsValidProperty, value);
        }
        #endregion

        private static void RegisterTextBoxEvents(TextBox textBox)
        {
            // Added with a null window first; the visibility and unload hooks let a box that has
            // no Window ancestor yet attach its input handlers later.
            if (textBox != null && !ListOfTextBoxes.ContainsKey(textBox))
            {
                ListOfTextBoxes.Add(textBox, null);
                textBox.IsVisibleChanged += TextBoxVisibilityChanged;
                textBox.Unloaded += OnTextBoxUnloaded;

                RegisterTextBoxEventsWithWindow(textBox);
            }
        }

        private static void TextBoxVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each visibility change retries the window lookup. The callee's indexer needs the box
            // to still be in the map, which holds because this handler is removed wherever the
            // entry is.
            RegisterTextBoxEventsWithWindow((TextBox)sender);
        }

        private static void RegisterTextBoxEventsWithWindow(TextBox textBox)
        {
            var window = UIHelper.FindParent<Window>(textBox);

            // A stored window marks the handlers as attached, so later visibility changes cannot
            // subscribe them twice.
            if (ListOfTextBoxes[textBox] == null && window != null)
            {
                ListOfTextBoxes[textBox] = window;

                window.Closed += OnTextBoxParentWindowClosed;
                textBox.DataContextChanged += OnDataContextChanged;
                textBox.KeyUp += OnKeyUp;
                textBox.PreviewTextInput += OnPreviewTextChanged;
                textBox.TextChanged += OnTextChanged;
                textBox.GotKeyboardFocus += OnGotFocus;
                textBox.LostKeyboardFocus += OnLostFocus;
            }
        }

        private static void OnTextBoxParentWindowClosed(object sender, EventArgs eventArgs)
        {
            // Use ToArray since dictionary can change during loop process
            foreach (TextBox textBox in ListOfTextBoxes.Where(x => x.Value == sender).Select(x => x.Key).ToArray())
            {
                // The Unloaded hook stays, so a later unload makes the box register again on its
                // next Loaded.
                UnregisterTextBoxEventsWithWindow(textBox);
                textBox.IsVisibleChanged -= TextBoxVisibilityChanged;
            }
        }

        /// <summary>
        /// A text box taken out of the visual tree is unhooked and dropped from the map as when its
        /// window closes, and is registered again when it is loaded back.
        /// </summary>
        private static void OnTextBoxUnloaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.Unloaded -= OnTextBoxUnloaded;
            textBox.IsVisibleChanged -= TextBoxVisibilityChanged;
            // A box still waiting for a window is removed here because
            // UnregisterTextBoxEventsWithWindow reads the mapped window's Closed event; once the
            // entry is gone, that call finds nothing and does nothing.
            if (ListOfTextBoxes.TryGetValue(textBox, out Window window) && window == null)
            {
                ListOfTextBoxes.Remove(textBox);
            }
            UnregisterTextBoxEventsWithWindow(textBox);
            textBox.Loaded += OnTextBoxLoaded;
        }

        private static void OnTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.Loaded -= OnTextBoxLoaded;
            RegisterTextBoxEvents(textBox);
        }

        private static void UnregisterTextBoxEventsWithWindow(TextBox textBox)
        {
            if (textBox != null && ListOfTextBoxes.ContainsKey(textBox))
            {
                // The mapped window is non-null here: OnTextBoxUnloaded removes null entries
                // first, and the window-closed handler passes only boxes mapped to that window.
                ListOfTextBoxes[textBox].Closed -= OnTextBoxParentWindowClosed;

                textBox.DataContextChanged -= OnDataContextChanged;
                textBox.KeyUp -= OnKeyUp;
                textBox.PreviewTextInput -= OnPreviewTextChanged;
                textBox.TextChanged -= OnTextChanged;
                textBox.GotKeyboardFocus -= OnGotFocus;
                textBox.LostKeyboardFocus -= OnLostFocus;

                ListOfTextBoxes.Remove(textBox);
            }
        }

        #region Events¨

        private static void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            TextBox textBox = sender as TextBox;
            var newValue = dependencyPropertyChangedEventArgs.NewValue;
            // Text showing a symbol, such as "5%", fails to parse and skips this. Otherwise the
            // parsed number only feeds the validity check, and the text is rebuilt from the stored
            // Value.
            if (textBox != null && newValue != null && double.TryParse(textBox.Text, out double val))
            {
                UpdateValue(textBox, val);
            }
        }

        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // Commit only edited text: with StringFormat "{0:F1}" and Value 12.345 the focused
                // text is "12.3", so leaving it unchanged keeps 12.345. Unparseable text is
                // ignored by InternalUpdateValue, and the next line restores the formatted stored
                // Value.
                if (!double.TryParse(textBox.Text, out double val) || val != previousValue)
                {
                    InternalUpdateValue(textBox);
                }
                InternalUpdateText(textBox);
            }
        }

        private static void OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                isInternalUpdate = true;
                // Shows the number without the symbol for editing. previousValue becomes 0 if the
                // formatted text does not parse.
                textBox.Text = GetFormattedText(GetValue(textBox), GetStringFormat(textBox), string.Empty);
                double.TryParse(textBox.Text, out previousValue);
                isInternalUpdate = false;
            }
        }
        private static void OnKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            TextBox textBox = sender as TextBox;
            if (keyEventArgs.Key == Key.Enter)
            {
                if (textBox != null)
                {
                    InternalUpdateValue(textBox);
                    InternalUpdateText(textBox);
                }
            }
            else
            {
                // Other keys revalidate the text as typed, covering deletions and characters that
                // OnPreviewTextChanged does not check, such as '.' or '-'.
                UpdateValidaty(textBox);
            }
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (isInternalUpdate)
                return;

            TextBox textBox = sender as TextBox;
            // Only text changed while unfocused, for example through a binding on Text, is
            // revalidated here; focused edits are checked by the key and text-input handlers.
            if (textBox != null && !textBox.IsKeyboardFocused)
            {
                UpdateValidaty(textBox);
            }
        }

        private static void OnPreviewTextChanged(object sender, TextCompositionEventArgs textCompositionEventArgs)
        {
            if (isInternalUpdate || string.IsNullOrEmpty(textCompositionEventArgs.Text))
            {
                return;
            }

            char[] charArray = textCompositionEventArgs.Text.ToCharArray();

            if (charArray.Any())
            {
                TextBox textBox = sender as TextBox;
                char c = charArray[0];
                // Only input starting with a letter or digit is checked. The prospective text
                // replaces the selection and inserts the input at the caret: "12" with the caret
                // at the end plus "a" gives "12a", which sets IsValid to false. The input itself
                // is not blocked.
                if (textBox != null && textBox.IsKeyboardFocused && char.IsLetterOrDigit(c))
                {
                    // Wihtout this weird code we can remove z with control+z
                    string newText = textBox.SelectionLength > 0 ? textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength) : textBox.Text;
                    newText = newText.Insert(textBox.CaretIndex, textCompositionEventArgs.Text);

                    UpdateValidaty(textBox, newText);
                }
            }
        }
        #endregion

        private static void UpdateValue(TextBox control, double value)
        {
            if (control != null)
            {
                UpdateValidaty(control, value.ToString("R", CultureInfo.CurrentCulture));
                InternalUpdateText(control);
            }
        }

        private static void UpdateValidaty(TextBox tb, string textValue = null)
        {
            bool isValid = false;

            // Validity is only whether double.TryParse accepts the text with the current culture;
            // the range is not checked, so "500" is valid even with Maximum 100.
            if (double.TryParse(textValue ?? tb.Text, out double val))
            {
                isValid = true;
            }

            SetIsValid(tb, isValid);
        }

        private static string GetFormattedText(double value, string format, string symbol)
        {
            if (double.IsInfinity(value))
                return "∞";
            
            // Format "{0:F2}", value 3.14159 and symbol " m" give "3.14 m"; an empty format falls
            // back to round-trip text.
            return (!string.IsNullOrEmpty(format) ? string.Format(format, value) : value.ToString("R", CultureInfo.CurrentCulture)) + symbol;
        }

        private static void InternalUpdateValue(TextBox textBox)
        {
            if (double.TryParse(textBox.Text, out double val))
            {
                UpdateValidaty(textBox);
                if (GetIsValid(textBox))
                {
                    // Maximum is applied before Minimum, so Minimum wins if it exceeds Maximum.
                    // With Maximum 100, typing 250 and pressing Enter commits 100.
                    val = Math.Min(val, GetMaximum(textBox));
                    val = Math.Max(val, GetMinimum(textBox));
                    
                    // OnValueChanged refreshes the text only when the value actually changes,
                    // which is why callers also call InternalUpdateText afterwards.
                    SetValue(textBox, val);
                }
            }
        }

        private static void InternalUpdateText(TextBox textBox)
        {
            if (textBox != null)
            {
                isInternalUpdate = true;

                string fstring = GetStringFormat(textBox);
                double value = GetValue(textBox);
                string symbol = GetSymbol(textBox);

                // Validity comes from the stored Value, so formatted text that carries a symbol
                // does not leave the box marked invalid.
                UpdateValidaty(textBox, value.ToString("R", CultureInfo.CurrentCulture));

                textBox.Text = GetFormattedText(value, fstring, !textBox.IsKeyboardFocused ? symbol : string.Empty);

                isInternalUpdate = false;
            }
        }
    }
}
