/*
 * Code behind the modal ambiguity dialog: it builds the view model for the reference item and, on
 * OK, writes the selected profile id to that item or across the whole list before closing.
 */
using System.Windows;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Ambiguity
{
  /// <summary>
  /// Interaction logic for AmbiguityWindow.xaml
  /// </summary>
  public partial class AmbiguityWindow
  {
    public AmbiguityWindow(IDopItem referenceItem, IDopList dopList)
    {
      DopList = dopList;
      InitializeComponent();

      // Set Window background
      var backgroundColor = Properties.Settings.Default.PrefsBackgroundColorLevel;
      // One level fills red, green and blue alike, so a level of 64 gives the grey RGB 64,64,64.
      Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(backgroundColor, backgroundColor, backgroundColor));

      DataContext = new AmbiguityViewModel(referenceItem);
    }

    #region properties
    private IDopList DopList { get; set; }
    #endregion

    #region commands
    
    private void OkButtonClicked(object sender, RoutedEventArgs e)
    {
      var context = DataContext as AmbiguityViewModel;
      if (context != null)
      {
        var ambiguousModule = context.SelectedModule;
        // Null when the none row is chosen, so a null id is written.
        var cafId = ambiguousModule == null ? null : ambiguousModule.CafId;

        if (context.ApplyToAllImagesInDopList && DopList != null)
        {
          context.SetCafIdOnDopList(DopList, context.ReferenceItem, cafId);
        }
        else {
          context.SetCafIdOnDopItem(context.ReferenceItem, cafId);
        }
      }

      DialogResult = true;
    }
    #endregion
  }
}
