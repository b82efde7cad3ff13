/*
 * A placeholder control that MyPalette puts in an empty palette and removes when a rollup is
 * dropped in; it only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Interaction logic for UserControlEmpty.xaml
    /// </summary>
    public partial class UserControlEmpty : UserControl
    {
        #region Constructor

        public UserControlEmpty()
        {
            InitializeComponent();
        }

        #endregion
    }
}
