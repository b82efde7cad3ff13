/*
 * Modal yes/no confirmation window whose buttons set DialogResult to true or false.
 * ExternalSelectionsListViewModel receives that bool as the dialog result and deletes the item
 * only on true.
 */
namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.UI
{
    using System.Windows;

    using Solvanex.UI.Controls;

    /// <summary>
    /// Interaction logic for DeletionConfirmationDialog.xaml
    /// </summary>
    public partial class DeletionConfirmationDialog : DopWindow
    {
        public DeletionConfirmationDialog()
        {
            this.InitializeComponent();
        }

        private void OnYesButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true ;
        }

        private void OnNoButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
