/*
 * Answers module-ambiguity questions about a single image item and opens the dialog that resolves
 * them, through a singleton provider. HasAmbiguities and GetModuleStatus read only the item's
 * single source and return a neutral answer for other source kinds. OpenModuleAmbiguityUI hands
 * the item and the selection manager's current list to a modal AmbiguityWindow.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces; 
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Common.Interfaces;
 
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Ambiguity
{
  public class AmbiguityHelper : PelveNex.SingletonProviderBase<AmbiguityHelper>, IAmbiguityHelper
  {
    /// <summary>
    /// Gets a value indicating whether the item has a module ambiguity reported.
    /// </summary>
    /// <returns><c>true</c> if has CAF ambiguities, <c>false</c> otherwise.</returns>
    public bool HasAmbiguities(IDopItem referenceItem, bool checkResolved)
    {
      if (referenceItem == null) return false;

      IDopSingleSource source = referenceItem.Source as IDopSingleSource;
      if (source == null) return false;

      // With checkResolved false, any reported ambiguity counts; with it true, an ambiguity
      // already marked resolved yields false.
      bool result = source.HasCafAmbiguity && (!checkResolved || !source.IsCafAmbiguityResolved);

      return result;
    }

    public void OpenModuleAmbiguityUI(IDopItem referenceItem)
    {
      if (referenceItem == null)
        return;

      IDopSelectionManager selectionManagerService = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<Interfaces.IDopSelectionManager>();
      // Passing the current list lets the dialog apply the choice to every matching item, and
      // setting the main window as owner keeps the dialog above it.
      AmbiguityWindow window = new AmbiguityWindow(referenceItem, selectionManagerService.CurrentList) {Owner = System.Windows.Application.Current.MainWindow};
      window.ShowDialog();
    }

    public ModuleStatus GetModuleStatus(IDopItem dopItem)
    {
      var result = ModuleStatus.NoModuleInDop;

      if (dopItem.ProcessingStatus == BatchStatus.InProgress)
      {
        //We don't display modules during processing
        return result;
      }

      if (!(dopItem.Source is Interfaces.IDopSingleSource))
      {
        //We do not handle multi-image processing
        return result;
      }

      IDopSingleSource source = dopItem.Source as Interfaces.IDopSingleSource;
      if (!source.Metadata.IsBodyAllowed)
        return result;

      // An installed module plus an ambiguity gives MultipleModulesInDop, an installed module
      // alone gives ModuleSelectedInDop, an ambiguity without an installed module gives
      // FatalError, and matching modules alone give AvailableModuleInDop; otherwise NoModuleInDop
      // stays.
      if (source.HasInstalledCaf)
        result = source.HasCafAmbiguity ? ModuleStatus.MultipleModulesInDop : ModuleStatus.ModuleSelectedInDop;
      else if (source.HasCafAmbiguity)
        result = ModuleStatus.FatalError;
      else if (source.HasMatchingCafs)
        result = ModuleStatus.AvailableModuleInDop;

      return result;
    }
  }
}
