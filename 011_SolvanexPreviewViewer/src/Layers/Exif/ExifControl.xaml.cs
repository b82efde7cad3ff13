/*
 * Code-behind for the EXIF panel view; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Solvanex.Preview.Viewer.Layers.Exif
{
    [ExcludeFromCodeCoverage]
    public partial class ExifControl : UserControl
    {
        #region Constructors

        public ExifControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
