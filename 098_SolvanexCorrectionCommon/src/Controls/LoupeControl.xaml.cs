using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Common.Controls
{
    /// <summary>
    /// Interaction logic for LoupeControl.xaml
    /// </summary>
    public partial class LoupeControl : UserControl
    {
        #region Constructors
        /// <summary>
        /// Only loads the XAML, which shows the view model's preview.
        /// </summary>
        public LoupeControl()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
