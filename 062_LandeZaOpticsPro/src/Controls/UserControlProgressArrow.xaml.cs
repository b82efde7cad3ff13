/*
 * Code-behind for a WPF user control whose constructor only loads the content defined in its XAML.
 */
namespace LandeZa.OpticsPro.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// UserControlProgressArrow.xaml の相互作用ロジック
    /// </summary>
    public partial class UserControlProgressArrow : UserControl
    {
        public UserControlProgressArrow()
        {
            this.InitializeComponent();
        }
    }
}
