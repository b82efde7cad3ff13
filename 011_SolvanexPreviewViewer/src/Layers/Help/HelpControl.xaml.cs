/*
 * Code-behind for the help panel view; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Preview.Viewer.Layers.Help
{
    [ExcludeFromCodeCoverage]
    public partial class HelpControl : UserControl
    {
        #region Constructors

        public HelpControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
