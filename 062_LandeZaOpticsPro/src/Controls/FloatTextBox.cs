using System.Windows.Controls;
using System.Globalization;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Text box allowing to enter only numeric data that can be converted to float
    /// Usefull when use with numeric data in Data templates (used in hard light numerci ajdustments)
    /// </summary>
    public class FloatTextBox : TextBox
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
            bool ret = true;

            // A single separator or sign may be typed at any position and any number of times, so
            // the text can still fail to parse as a float.
            if (str == "."|str == NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator | str == NumberFormatInfo.CurrentInfo.NegativeSign | str == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator | str == NumberFormatInfo.CurrentInfo.PositiveSign)
                  return true;

            int nb = str.Length;
            for (int i = 0; i < nb; ++i)
            {
                char chrTest = str[i];

                // Multi-character input must be all digits; a pasted "1.5" is rejected.
                ret &= char.IsDigit(chrTest);
            }
            return ret;
        }
    }
}
