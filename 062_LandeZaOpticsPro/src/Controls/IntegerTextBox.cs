using System.Windows.Controls;
using System.Windows;
using System.Globalization;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Text box allowing to enter only numeric data that can be converted to int
    /// Usefull when use with numeric data in Data templates (used in hard light numerci ajdustments)
    /// For double add "." ".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, NumberFormatInfo.CurrentInfo.PositiveSign, NumberFormatInfo.CurrentInfo.NegativeSign to _AreAllValidNumericChars function.
    /// </summary>
    public class IntegerTextBox : TextBox
    {
        /// <summary>
        /// Pastes a string to a text property.
        /// </summary>
        /// <param name="e">text inputed not yet pasted</param>
        protected override void OnPreviewTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            // Filter only the numeric text
            e.Handled = !_AreAllValidNumericChars(e.Text);

            // Pass to baseclass too
            base.OnPreviewTextInput(e);
        }

        // check out each character to ensure that numeric
        private bool _AreAllValidNumericChars(string str)
        {
            // An empty string passes, because no character fails the test.
            bool ret = true;

            int nb = str.Length; 

            for( int i = 0; i < nb; ++i )
            {
                char chrTest = str[i];

                // Unicode digits from other scripts also count, so the text may not parse as an
                // int.
                ret &= char.IsDigit(chrTest);
            }

            return ret;
        }
    }
}
