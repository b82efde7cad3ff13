/*
 * Code-behind that only loads the layout defined in the XAML for this control.
 */
using System.Windows.Controls;


namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Interaction logic for UserControlEditProject.xaml
    /// </summary>
    public partial class UserControlEditProject : UserControl
    {
        public UserControlEditProject()
        {
            InitializeComponent();
        }
    }
}
