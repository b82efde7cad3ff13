/*
 * Code-behind for the demo dialog window: the constructor loads the XAML, and closing is cancelled
 * whenever vm.IsProcessing is true, leaving the window open until that flag is cleared.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// Interaction logic for FilmPackDemoDialog.xaml
    public partial class FilmPackDemoDialog : WindowActivationBase
    {

        #region Constructor

        public FilmPackDemoDialog()
        {
            InitializeComponent();
        }
        #endregion Constructor

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = vm.IsProcessing;
            base.OnClosing(e);
        }
    }
}
