/*
 * Backs the ambiguity dialog: construction fills a list of candidate profile rows for the
 * reference item, then selects the row matching the item's current id or else a "none" row. The
 * dialog reads SelectedModule and writes the chosen id either to the one item or to every list
 * item that shares its body and lens ids.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PelveNex.Profiles;

namespace LandeZa.OpticsPro.Ambiguity
{
  internal class AmbiguityViewModel
  {
    #region fields

    private readonly ObservableCollection<AmbiguityItemViewModel> availableModules = new ObservableCollection<AmbiguityItemViewModel>();
    /// <summary>
    /// Shared "none" row, placed first whenever the list is filled and never reported by
    /// SelectedModule.
    /// </summary>
    private readonly AmbiguityItemViewModel noneAmbiguityItemViewModel = new AmbiguityItemViewModel(Resources.AmbiguityWindow_NoneMessageInfo);
    #endregion

    #region initialization
    /// <summary>
    /// ReferenceItem must be non-null with an IDopSingleSource source, since the steps below
    /// dereference and cast it; populating must run before selecting, which searches the filled
    /// collection.
    /// </summary>
    public AmbiguityViewModel(IDopItem referenceItem)
    {
      ReferenceItem = referenceItem;

      ImageName = ReferenceItem.Name;

      ApplyToAllImagesInDopList = false;

      PopulateAvailableModules();
      SelectCurrentModule();
    }
    #endregion

    #region properties
    public bool ApplyToAllImagesInDopList { get; set; }
    public ObservableCollection<AmbiguityItemViewModel> AvailableModules { get { return availableModules; } }
    public string ImageName { get; private set; }
    public IDopItem ReferenceItem { get; private set; }
    public AmbiguityItemViewModel SelectedModule
    {
      get
      {
        // The none row is filtered out, so choosing it yields null; SingleOrDefault throws if more
        // than one other row is selected.
        var module = availableModules.Where(item => item.IsSelected && (item != noneAmbiguityItemViewModel));
        return module.SingleOrDefault();
      }
    }
    #endregion

    #region private

    private void PopulateAvailableModules()
    {
      var listOfAvailableModules = new List<AmbiguityItemViewModel>()
                                   {
                                     noneAmbiguityItemViewModel
                                   };

      // Without an ambiguity nothing is added, not even the none row, so the collection stays
      // empty.
      if (((IDopSingleSource)ReferenceItem.Source).HasCafAmbiguity)
      {
        var installedCafIds = ((IDopSingleSource)ReferenceItem.Source).CafAmbiguity.InstalledCafIds;

        var pDownloader = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<PelveNex.Profiles.ProfilesDownloader>();
        // The catalogue is refreshed only when absent; if it is still null afterwards, only the
        // none row is listed.
        if (pDownloader.AvailableCafs == null)
        {
          pDownloader.UpdateAllModules();
        }

        if (pDownloader.AvailableCafs != null)
        {
          // Each installed id maps to the first catalogue entry with that id; an id that is not
          // in the catalogue is left out.
          listOfAvailableModules.AddRange(
            installedCafIds.Select(cafId => pDownloader.AvailableCafs.Where(e => e.CafId == cafId))
              .Where(cafInfo => cafInfo.Any())
              .Select(cafInfo => new AmbiguityItemViewModel(cafInfo.First()))
            );
        }

        // Installed ids A and B against a catalogue holding A twice and no B give the rows none,
        // A.
        foreach (var ambId in listOfAvailableModules)
        {
          availableModules.Add(ambId);
        }
      }
    }

    private void SelectCurrentModule()
    {
      // The none row's CafId is null and never matches, so an empty or unmatched id falls through
      // to selecting none.
      if (!string.IsNullOrEmpty(((IDopSingleSource)ReferenceItem.Source).CafId))
      {
        foreach (var module in AvailableModules)
        {
          if (module.CafId == ((IDopSingleSource)ReferenceItem.Source).CafId)
          {
            module.IsSelected = true;
            return;
          }
        }
      }

      noneAmbiguityItemViewModel.IsSelected = true;
    }

    /// <summary>
    /// Needs reference metadata with a BodyId and a LensId; every item with equal ids, the
    /// reference item included if listed, gets cafId. Returns true once those checks pass, whatever
    /// each SetCafId returns.
    /// </summary>
    public bool SetCafIdOnDopList(IDopList list, IDopItem referenceItem, string cafId)
    {
      var potentialIDopMetadataReference = referenceItem.Source as IDopMetadataHolder;
      if (potentialIDopMetadataReference == null || potentialIDopMetadataReference.Metadata == null)
      {
        return false;
      }

      var referenceMetadata = potentialIDopMetadataReference.Metadata;
      if (!referenceMetadata.BodyId.HasValue || referenceMetadata.LensId == null)
      {
        return false;
      }

      foreach (var item in list.Items)
      {
        var potentialHolder = item.Source as IDopMetadataHolder;
        if (potentialHolder != null)
        {
          var metadata = potentialHolder.Metadata;
          if (metadata != null && metadata.BodyId == referenceMetadata.BodyId && metadata.LensId == referenceMetadata.LensId)
          {
            SetCafIdOnDopItem(item, cafId);
          }
        }
      }

      return true;
    }

    public bool SetCafIdOnDopItem(IDopItem item, string cafId)
    {
      if (item == null)
      {
        return false;
      }

      var potentialIDopSingleSourceSetterReference = item.Source as IDopSingleSourceSetter;
      if (potentialIDopSingleSourceSetterReference == null)
      {
        return false;
      }

      // False for a null item or a source without the setter interface; otherwise the setter's own
      // result.
      return potentialIDopSingleSourceSetterReference.SetCafId(cafId, true);
    }
    #endregion
  }
}
