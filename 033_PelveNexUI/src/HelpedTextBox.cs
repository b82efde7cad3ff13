/*
 * A text box that shows a hint text in italics until the user starts typing. While m_bEmpty is
 * true, the hint stands in Text. The first non-empty text input clears it and switches to normal
 * style before the character is inserted. When the focus option is set, gaining focus clears the
 * hint as well. ResetValue puts the hint back.
 */
namespace PelveNex.UI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class HelpedTextBox : TextBox
    {
        protected bool m_bEmpty = true;

        protected string m_strInit;

        public HelpedTextBox(string i_strInit) :
            this(i_strInit, false)
        {
        }

        public HelpedTextBox(string i_strInit, bool i_bFocus)
        {
            // Looks up the style by key; FindResource throws if no resource with this key is
            // found.
            this.Style = (Style)this.FindResource("EditStyle");
            this.m_strInit = i_strInit;
            this.ResetValue();

            if (i_bFocus)
            {
                this.GotFocus += this.HelpedTextBox_GotFocus;
            }
        }

        public void ResetValue()
        {
            this.m_bEmpty = true;
            this.SetFont();
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Example: with hint "Search", typing "a" first empties Text, then the base call
            // inserts "a", giving "a".
            if (e.Text.Length > 0 && this.m_bEmpty == true)
            {
                this.m_bEmpty = false;
                this.Text = string.Empty;

                this.SetFont();
            }

            base.OnTextInput(e);
        }

        protected void SetFont()
        {
            if (m_bEmpty == true)
            {
                this.Text = this.m_strInit;

                this.FontStyle = System.Windows.FontStyles.Italic;
            }
            else
            {
                this.FontStyle = System.Windows.FontStyles.Normal;
            }
        }

        private void HelpedTextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.m_bEmpty == true)
            {
                this.Text = string.Empty;
                this.m_bEmpty = false;
                this.SetFont();
            }
        }
    }
}
