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
        /// Only loads the XAML, which declares no content of its own.
        /// </summary>
        public LoupeControl()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
