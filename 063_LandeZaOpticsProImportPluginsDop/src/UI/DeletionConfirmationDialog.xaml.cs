/*
 * Code-behind for a yes/no confirmation window: each button sets DialogResult, so the caller
 * learns which button the user pressed.
 */
using System.Windows;
using Solvanex.UI.Controls;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.UI
{
  /// <summary>
  ///   Interaction logic for DeletionConfirmationDialog.xaml
  /// </summary>
  public partial class DeletionConfirmationDialog : DopWindow
  {
    #region Constructors

    public DeletionConfirmationDialog()
    {
      InitializeComponent();
    }

    #endregion

    #region Window events

    private void OnYesButtonClick(object sender, RoutedEventArgs e)
    {
      // In WPF, setting DialogResult closes a window opened with ShowDialog, and ShowDialog
      // returns this value.
      DialogResult = true;
    }

    private void OnNoButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    #endregion
  }
}
