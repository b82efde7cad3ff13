/*
 * Code-behind for a Grid-derived control whose child elements are declared in its XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Solvanex.Correction.Crop
{
    /// <summary>
    /// Interaction logic for HandlerIcon.xaml
    /// </summary>
    public partial class HandlerIcon : Grid
    {
        public HandlerIcon()
        {
            // Loads the markup-defined children into this Grid, so they exist once construction
            // ends.
            InitializeComponent();
        }
    }
}
