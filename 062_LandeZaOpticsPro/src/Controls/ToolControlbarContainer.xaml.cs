/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content and adds no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Interaction logic for ToolControlbarContainer.xaml
    /// </summary>
    public partial class ToolControlbarContainer : UserControl
    {
        public ToolControlbarContainer()
        {
            InitializeComponent();
        }
    }
}
