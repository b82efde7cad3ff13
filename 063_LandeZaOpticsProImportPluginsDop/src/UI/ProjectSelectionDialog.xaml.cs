/*
 * Code-behind for a project picker window: the Add and Cancel buttons set DialogResult to true or
 * false, and Add can be pressed only while a project in the list is selected.
 */
using System.Windows;
using Solvanex.UI.Controls;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.UI
{
  /// <summary>
  ///   Interaction logic for ProjectSelectionDialog.xaml
  /// </summary>
  public partial class ProjectSelectionDialog : DopWindow
  {
    #region Constructors

    public ProjectSelectionDialog()
    {
      InitializeComponent();
    }

    #endregion

    #region Window events

    /// <summary>
    /// A true result tells the ShowDialog caller to read the selection from the list.
    /// </summary>
    private void OnAddButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    private void OnCancelButtonClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }

    private void OnProjectListSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      // The handler is wired to a ListView, so the cast relies on that XAML binding.
      var lView = (System.Windows.Controls.ListView)sender;
      // Add stays disabled whenever the selection is cleared.
      OkButton.IsEnabled = lView.SelectedItem != null;
    }

    #endregion
  }
}
