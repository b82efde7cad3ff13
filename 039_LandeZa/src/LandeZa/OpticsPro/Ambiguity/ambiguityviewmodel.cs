/*
 * Backs the ambiguity dialog: it lists the reference item's candidate modules, marks the one
 * currently set, and writes the chosen id back to one item or to every list item sharing the same
 * ambiguity. The constructor fills the list before selecting, since selection searches that list.
 * A shared 'none' entry heads the list whenever it is filled and is left out of SelectedModule.
 * The reference item's source must be an IDopSingleSource, because several members cast it
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using LandeZa.OpticsPro.DopCommon.Properties;
using LandeZa.OpticsPro.DopCommon.Services;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;

using PelveNex.Extensibility;
using PelveNex.Profiles.Interfaces;

namespace LandeZa.OpticsPro.Ambiguity
{
  internal class AmbiguityViewModel
  {
    readonly ObservableCollection<AmbiguityItemViewModel> availableModules = new ObservableCollection<AmbiguityItemViewModel>();
    readonly AmbiguityItemViewModel noneAmbiguityItemViewModel = new AmbiguityItemViewModel(Resources.AmbiguityWindow_NoneMessageInfo);

    public AmbiguityViewModel(IDopItem referenceItem)
    {
      this.ReferenceItem = referenceItem;
      this.ImageName = this.ReferenceItem.Name;
      this.ApplyToAllImagesInDopList = false;
      this.PopulateAvailableModules();
      this.SelectCurrentModule();
    }

    public bool ApplyToAllImagesInDopList { get; set; }

    public ObservableCollection<AmbiguityItemViewModel> AvailableModules
    {
      get
      {
        return this.availableModules;
      }
    }

    public string ImageName { get; private set; }
    public IDopItem ReferenceItem { get; private set; }

    public AmbiguityItemViewModel SelectedModule
    {
      get
      {
        // With the none entry ignored, a null result means no real module is selected;
        // SingleOrDefault throws if more than one module is marked selected.
        IEnumerable<AmbiguityItemViewModel> selectedItems = this.availableModules.Where(item => item.IsSelected && item != this.noneAmbiguityItemViewModel);
        return selectedItems.SingleOrDefault();
      }
    }

    public bool SetCafIdOnDopList(IDopList list, IDopItem referenceItem, string cafId)
    {
      IEnumerable<IDopItem> items = this.GetItemWithSameAmbiguity(list, referenceItem);
      foreach (IDopItem item in items)
      {
        this.SetCafIdOnDopItem(item, cafId);
      }

      // Returns true whatever the per-item SetCafIdOnDopItem results were.
      return true;
    }

    public bool SetCafIdOnDopItem(IDopItem item, string cafId)
    {
      if (item == null) return false;
      var source = item.Source as IDopSingleSourceSetter;
      if (source == null) return false;

      return source.SetCafId(cafId, true);
    }

    static bool IsSameAmbiguity(IDopCafAmbiguity ambiguity1, IDopCafAmbiguity ambiguity2)
    {
      if (ambiguity1.InstalledCafIds.Length != ambiguity2.InstalledCafIds.Length) return false;
      // Equal lengths plus a union no larger than one array mean the same ids in any order: {A,B}
      // and {B,A} union to 2 entries and match, while {A,B} and {A,C} union to 3 and do not.
      return ambiguity1.InstalledCafIds.Union(ambiguity2.InstalledCafIds).Count() == ambiguity1.InstalledCafIds.Length;
    }

    IEnumerable<IDopItem> GetItemWithSameAmbiguity(IDopList list, IDopItem referenceItem)
    {
      var referenceSource = referenceItem.Source as IDopSingleSource;
      // Because this method is an iterator, the exception surfaces when enumeration starts, inside
      // the caller's foreach, not at the call itself.
      if (referenceSource == null) throw new ArgumentException("referenceItem has an invalid source type");
      IDopCafAmbiguity referenceAmbiguity = referenceSource.CafAmbiguity;

      foreach (var item in list.Items.Where(x => x.Source is IDopSingleSource))
      {
        var itemSource = (IDopSingleSource)item.Source;
        IDopCafAmbiguity itemAmbiguity = itemSource.CafAmbiguity;
        // The reference item itself matches and is returned too; items without an ambiguity are
        // skipped.
        if (itemAmbiguity != null && IsSameAmbiguity(referenceAmbiguity, itemAmbiguity))
          yield return item;
      }
    }

    void PopulateAvailableModules()
    {
      var uniqueModulesCaf = new List<AmbiguityItemViewModel> { this.noneAmbiguityItemViewModel };

      // Without an ambiguity nothing is added, so AvailableModules stays empty, the none entry
      // included.
      if (((IDopSingleSource)this.ReferenceItem.Source).HasCafAmbiguity)
      {
        string[] installedCafIds = ((IDopSingleSource)this.ReferenceItem.Source).CafAmbiguity.InstalledCafIds;

        IProfilesDownloader profilesDownloader = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IProfilesDownloader>();

        // A missing catalog triggers one refresh; if the catalog is still null afterwards, only
        // the none entry gets listed.
        if (profilesDownloader.AvailableCafs == null)
        {
          profilesDownloader.UpdateAllModules();
        }

        if (profilesDownloader.AvailableCafs != null)
        {
          // Installed ids keep their order; an id absent from the catalog is dropped, and when the
          // catalog has repeated entries for an id, the first one is used.
          uniqueModulesCaf.AddRange(
              installedCafIds.
              Select(cafId => profilesDownloader.AvailableCafs.Where(e => e.CafId == cafId)).
              Where(cafInfo => cafInfo.Any()).
              Select(cafInfo => new AmbiguityItemViewModel(cafInfo.First())));
        }

        foreach (var item in uniqueModulesCaf)
        {
          this.availableModules.Add(item);
        }
      }
    }

    void SelectCurrentModule()
    {
      if (!string.IsNullOrEmpty(((IDopSingleSource)this.ReferenceItem.Source).CafId))
      {
        foreach (AmbiguityItemViewModel item in this.AvailableModules)
        {
          if (item.CafId == ((IDopSingleSource)this.ReferenceItem.Source).CafId)
          {
            item.IsSelected = true;
            return;
          }
        }
      }

      // Reached when no id is set or when no listed module matches it.
      this.noneAmbiguityItemViewModel.IsSelected = true;
    }
  }
}
