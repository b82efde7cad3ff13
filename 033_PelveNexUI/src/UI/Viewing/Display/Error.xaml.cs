/*
 * Code-behind for a user control that shows an error message. It exposes its laid-out size and a
 * text setter through IDisplayError.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PelveNex.UI.UI.Viewing.Display
{
    public partial class Error : UserControl, IDisplayError
    {
        public Error()
        {
            InitializeComponent();
        }

        #region IDisplayError Members

        /// <summary>
        /// Explicit implementations forward to the control's own ActualHeight and ActualWidth,
        /// which are zero until WPF has laid the control out.
        /// </summary>
        double IDisplayError.ActualHeight
        {
            get { return this.ActualHeight; }
        }

        double IDisplayError.ActualWidth
        {
            get { return this.ActualWidth; }
        }

        public void SetErrorText(string text)
        {
            // The text is silently dropped if the named element from the markup is absent.
            if (null != ErrorText)
                ErrorText.Text = text;
        }

        #endregion
    }
}
