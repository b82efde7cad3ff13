/*
 * Hosts the module-ambiguity dialog: the constructor builds an AmbiguityViewModel for the item and
 * keeps the list. The OK handler writes the selected module id either to every item with the same
 * ambiguity or to the reference item alone, then closes the dialog.
 */
using System.Windows;
using System.Windows.Controls;

using Solvanex.UI.Controls;

using LandeZa.OpticsPro.DopCommon.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.DopCommon.Services;

namespace LandeZa.OpticsPro.Ambiguity
{
  /// <summary>
  /// Interaction logic for AmbiguityWindow.xaml
  /// </summary>
  public partial class AmbiguityWindow : DopWindow
  {
    public AmbiguityWindow(IDopItem referenceItem, IDopList dopList)
    {
      this.DopList = dopList;
      this.InitializeComponent();

      this.DataContext = new AmbiguityViewModel(referenceItem);
    }

    IDopList DopList { get; set; }

    private void OkButtonClicked(object sender, RoutedEventArgs e)
    {
      AmbiguityViewModel ambiguityDataContext = this.DataContext as AmbiguityViewModel;
      if (ambiguityDataContext != null)
      {
        AmbiguityItemViewModel selectedAmbiguityModule = ambiguityDataContext.SelectedModule;
        // Choosing the none entry passes a null id, which is still written to the items.
        string cafId = selectedAmbiguityModule == null ? null : selectedAmbiguityModule.CafId;
        // Without a list, the apply-to-all choice falls back to the single item.
        if (ambiguityDataContext.ApplyToAllImagesInDopList && this.DopList != null)
        {
          ambiguityDataContext.SetCafIdOnDopList(this.DopList, ambiguityDataContext.ReferenceItem, cafId);
        }
        else
        {
          ambiguityDataContext.SetCafIdOnDopItem(ambiguityDataContext.ReferenceItem, cafId);
        }
      }

      // Setting DialogResult closes the modal window and makes ShowDialog return true.
      this.DialogResult = true;
    }
  }
}
