/*
 * Entry points for lens-profile ambiguity: one checks whether an item's single source reports an
 * ambiguity, the other opens the ambiguity dialog for an item together with the selection
 * manager's current list.
 */
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;

namespace LandeZa.OpticsPro.Ambiguity
{
  public static class AmbiguityHelper
  {
    #region OpenAmbiguityUI

    /// <summary>
    /// False for a null item or a non-IDopSingleSource source; with checkResolved true, an
    /// ambiguity already resolved also counts as none.
    /// </summary>
    public static bool HasAmbiguities(IDopItem referenceItem, bool checkResolved)
    {
      if (referenceItem == null) {
        return false;
      }

      var refItemSource = referenceItem.Source as IDopSingleSource;
      if ((refItemSource == null))
      {
        return false;
      }

      var hasAmbiguities = refItemSource.HasCafAmbiguity
                           && (!checkResolved || !refItemSource.IsCafAmbiguityResolved);

      return hasAmbiguities;
    }

    public static void OpenModuleAmbiguityUI(IDopItem referenceItem)
    {
      if (referenceItem == null)
      {
        return;
      }

      var selectionManager = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(
          PelveNex.Extensibility.Services.Helper).GetModule<IDopSelectionManager>();

      var ambiguityWindow = new AmbiguityWindow(referenceItem, selectionManager.CurrentList)
                              {Owner = Application.Current.MainWindow};
      ambiguityWindow.ShowDialog();
    }
    #endregion
  }
}
