/*
 * Reads, saves, exports, imports and deletes sidecar files for file sources, as one shared MEF
 * service. Reading tries the injected readers from the highest version down. The first sidecar
 * found is run through every upgrader whose target version is newer, its correction settings are
 * checked for supported versions, and those settings are then upgraded for the image type. Export
 * and import work over distinct file sources: export saves each sidecar through DopSidecar, and
 * import syncs each source from its sidecar and saves the database once at the end. Enabled gates
 * saving and the auto-load and auto-save flags, which persist in the settings object when the
 * service closes.
 */
namespace DopCorrectionEngine.Settings.IO.Services
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.IO;
  using System.Linq;
  using Properties;
  using LandeZa.OpticsPro.CorrectionEngine.Settings;
  using LandeZa.OpticsPro.Interfaces;
  using LandeZa.OpticsPro.Interfaces.MainWindow;
  using LandeZa.OpticsPro.Interfaces.Metadata;
  using LandeZa.OpticsPro.Interfaces.Sidecars;
  using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
  using DopCorrectionEngine.Settings.IO.Log;
  using DopCorrectionEngine.Settings.IO.Sidecars;
  using DopCorrectionEngine.Settings.IO.Sidecars.Upgradable;
  using Solvanex.Mvvm.DialogBox;
  using PelveNex.UI;
  using Solvanex.UI.DialogBox;
  using PelveNex.Extensibility;
  using PelveNex.Logger.Extension;

  [Export(typeof(IService))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class SidecarService : ISidecarService, IService
  {
    /// <summary>
    /// Stores the AutoLoadSidecars and AutoSaveSidecars flags, which are written back by
    /// CloseService.
    /// </summary>
    private readonly DopCorrectionEngine.Settings.IO.Properties.Settings settings;

    private readonly IEnumerable<ISidecarUpgrader> sidecarUpgraders;

    private readonly IEnumerable<ISidecarReader> sidecarReaders;

    private readonly IDopDatabaseService databaseService;

    /// <summary>
    /// Built on the first SupportedExtensions read and never rebuilt afterwards.
    /// </summary>
    private List<string> extensions;

    /// <summary>
    /// The importing constructor passes the default settings instance. The internal constructor
    /// accepts any settings object.
    /// </summary>
    [ImportingConstructor]
    public SidecarService(
      [ImportMany] IEnumerable<ISidecarReader> sidecarReaders,
      [ImportMany] IEnumerable<ISidecarUpgrader> sidecarUpgraders,
      IDopDatabaseService databaseService)
      : this(DopCorrectionEngine.Settings.IO.Properties.Settings.Default, sidecarReaders, sidecarUpgraders, databaseService)
    {
    }

    /// <summary>
    /// Set to true on construction. While false, both auto flags read as false whatever is stored,
    /// and SaveForFileSource reports Success without writing anything. Their setters still store
    /// new values.
    /// </summary>
    public bool Enabled { get; set; }

    public bool AutoLoadSidecars
    {
      get { return this.Enabled && this.settings.AutoLoadSidecars; }
      set { this.settings.AutoLoadSidecars = value; }
    }

    public bool AutoSaveSidecars
    {
      get { return this.Enabled && this.settings.AutoSaveSidecars; }
      set { this.settings.AutoSaveSidecars = value; }
    }

    public IEnumerable<string> SupportedExtensions
    {
      get 
      {
        if (this.extensions == null)
        {
          this.extensions = new List<string>();
          
          // Extensions follow the readers' descending-version order. Two readers that share an
          // extension add it twice.
          foreach (ISidecarReader reader in this.sidecarReaders)          
            extensions.Add(reader.SupportedExtension);          
        }

        return this.extensions; 
      }
    }
    
    internal SidecarService(
      DopCorrectionEngine.Settings.IO.Properties.Settings settings,
      IEnumerable<ISidecarReader> sidecarReaders,
      IEnumerable<ISidecarUpgrader> sidecarUpgraders,
      IDopDatabaseService databaseService)
    {
      if (settings == null)
      {
        throw new ArgumentNullException("settings");
      }

      if (sidecarReaders == null)
      {
        throw new ArgumentNullException("sidecarReaders");
      }

      if (sidecarUpgraders == null)
      {
        throw new ArgumentNullException("sidecarUpgraders");
      }

      if (databaseService == null)
      {
        throw new ArgumentNullException("databaseService");
      }

      this.settings = settings;
      this.sidecarUpgraders = sidecarUpgraders;
      // Sorted by Version from highest to lowest and copied to an array, so every later loop tries
      // the newest reader first over one fixed snapshot.
      this.sidecarReaders = sidecarReaders.OrderByDescending(x => x.Version).ToArray();
      this.databaseService = databaseService;
      this.Enabled = true;
    }

    public void AddUsedGuid(Guid guid)
    {
      // All three GUID methods lock the same set. Adding a duplicate or removing an absent GUID
      // changes nothing.
      lock (this.usedGuids)
      {
        this.usedGuids.Add(guid);
      }
    }

    public void RemoveUsedGuid(Guid guid)
    {
      lock (this.usedGuids)
      {
        this.usedGuids.Remove(guid);
      }
    }

    public bool IsGuidUsed(Guid guid)
    {
      lock (this.usedGuids)
      {
        return this.usedGuids.Contains(guid);
      }
    }

    /// <summary>
    /// Field initializers run before the constructor body, so the set exists before any lock on it.
    /// </summary>
    private readonly HashSet<Guid> usedGuids = new HashSet<Guid>();

    public ISidecar ReadFromFileSource(IDopFileSource fileSource)
    {
      if (fileSource == null)
      {
        throw new NullReferenceException("fileSource");
      }

      ISidecar sidecar = null;

      // The loop stops at the first reader that returns a sidecar. The next reader is tried only
      // when a reader returns null or when upgrading throws SidecarUpgradeException.
      foreach (var reader in this.sidecarReaders)
      {
        sidecar = reader.ReadFromFileSource(fileSource);

        if (sidecar != null)
        {
          try
          {
            ImageType imageType = ImageType.Undefined;

            // The image type stays Undefined when metadata is missing. Otherwise it is Raw or Rgb,
            // and it is passed on to the settings upgrade.
            if (fileSource.Metadata != null)
              imageType = fileSource.Metadata.IsRaw ? ImageType.Raw : ImageType.Rgb;

            // The format upgrade runs first, so the version check and the settings upgrade act on
            // the upgraded sidecar's input items.
            sidecar = this.UpgradeSidecarIfNeeded(sidecar);

            // test that every CorrectionSettings to load has a supported version
            var settingsList =
              sidecar.FileSource.InputItems.Select(x => x.CorrectionSettings as CorrectionSettings).Where(
                x => x != null);

            // Items whose settings are not CorrectionSettings are skipped. All is true on an empty
            // sequence, so such a sidecar passes. Any unsupported version makes the result null,
            // and the break still follows, so no other reader is tried.
            if (settingsList.All(x => x.HasSupportedVersion()))
              this.UpgradeCorrectionSettingsIfNeeded(sidecar, imageType);
            else
              sidecar = null;

            break;
          }
          catch (SidecarUpgradeException upgradeException)
          {
            // The failed result is discarded here, so if this was the last reader null is
            // returned.
            Log.Helper.Sidecar().Error(upgradeException, "Error while upgrading sidecar");
            sidecar = null;
          }
        }
      }

      return sidecar;
    }

    public SidecarSaveStatus SaveForFileSource(IDopFileSource fileSource, ref bool promptForOverWrite)
    {
      if ((Enabled == false))
      {
        return SidecarSaveStatus.Success;
      }

      try
      {
        DopSidecar sidecar = new DopSidecar(fileSource);
        // DopSidecar may change promptForOverWrite through the ref argument, and callers see that
        // change. Any exception is logged and turned into Failed.
        return sidecar.SaveFromSource(ref promptForOverWrite);
      }
      catch (Exception exception)
      {
        Log.Helper.Sidecar().Warn("Error in SidecarService.SaveForFileSource", exception);
      }

      return SidecarSaveStatus.Failed;
    }

    public void Export(IEnumerable<IDopItem> items)
    {
      int notUsed;
      // Runs without prompting, and the exported count is discarded.
      Export(items, true, out notUsed);
    }

    public void ExportInteractive(IEnumerable<IDopItem> items)
    {
      int exportedSidecarNumber;
      // The zero-files warning below is shown whenever Export returns false, whatever the count
      // is.
      if (Export(items, false, out exportedSidecarNumber) && exportedSidecarNumber > 0)
      {
        string message = exportedSidecarNumber > 1
                           ? string.Format(
                             Resources.XSidecarFilesCreated,
                             exportedSidecarNumber)
                           : Resources.OneSidecarFileCreated;

        LandeZaMessageBox.Show(
          System.Windows.Application.Current.MainWindow,
          message,
          Services.Helper.MainWindow().Title,
          LandeZaMessageBoxButton.Ok,
          LandeZaMessageBoxImage.Information,
          LandeZaMessageBoxResult.Ok,
          LandeZaMessageBoxResult.Cancel);
      }
      else
      {
        LandeZaMessageBox.Show(
          System.Windows.Application.Current.MainWindow,
          Resources.ZeroSidecarFilesCreated,
          Services.Helper.MainWindow().Title,
          LandeZaMessageBoxButton.Ok,
          LandeZaMessageBoxImage.Warning,
          LandeZaMessageBoxResult.Ok,
          LandeZaMessageBoxResult.Cancel);
      }
    }

    public void ImportInteractive(IEnumerable<IDopItem> items, bool overwriteDatabase = false)
    {
      if (items == null)
      {
        throw new NullReferenceException("items");
      }

      // clean duplicates
      var fileSources = new HashSet<IDopFileSource>();
      var sidecarRestored = 0;

      // The items are snapshotted with ToArray. Each distinct file source that has a sidecar is
      // synced once. Sources without a sidecar are not recorded, so they are checked again if they
      // recur.
      foreach (var item in items.ToArray())
      {
        var source = item.Source as IDopFileSource;
        if (source != null)
        {
          if (fileSources.Contains(source) == false)
          {
            if (SourceHasSidecar(source))
            {
              source.SyncSidecar(overwriteDatabase);
              fileSources.Add(source);
              sidecarRestored++;
            }
          }
        }
      }

      // The database is saved once after all syncs, even when nothing was restored.
      databaseService.SaveDatabase();

      // message 
      string messageToShow = string.Empty;

      // The count is never negative, so these branches cover every case.
      if (sidecarRestored == 0)
      {
        messageToShow = string.Format(Resources.NoSidecarFileLoaded, sidecarRestored);
      }
      else if (sidecarRestored == 1)
      {
        messageToShow = string.Format(Resources.OneSidecarFileLoaded, sidecarRestored);
      }
      else if (sidecarRestored > 1)
      {
        messageToShow = string.Format(Resources.XSidecarFilesLoaded, sidecarRestored);
      }

      LandeZaMessageBox.Show(
        System.Windows.Application.Current.MainWindow, 
        messageToShow, 
        Services.Helper.MainWindow().Title, 
        LandeZaMessageBoxButton.Ok, 
        LandeZaMessageBoxImage.Information, 
        LandeZaMessageBoxResult.Ok, 
        LandeZaMessageBoxResult.Cancel);
    }

    public bool SourceHasSidecar(IDopFileSource fileSource)
    {
      if (fileSource == null)
      {
        throw new NullReferenceException("fileSource");
      }

      var path = fileSource.FullPath;

      // The source file itself must exist, and at least one reader must report a sidecar for its
      // path.
      return File.Exists(path) && sidecarReaders.Any(sidecarReader => sidecarReader.SidecarExists(path));
    }

    public void DeleteForFileSource(string sourcePath)
    {
      // Every reader is asked to delete, so each supported sidecar format is removed for that
      // path.
      foreach (var reader in this.sidecarReaders)
      {
        reader.DeleteSideCar(sourcePath);
      }
    }

    public bool CanCloseService()
    {
      return true;
    }

    public void CloseService()
    {
      this.settings.Save();
    }

    public void InitService()
    {
    }

    /// <summary>
    /// Selects upgraders by target version only, ordered by source version and then target version.
    /// Example: for a sidecar at 1.0, upgraders 1.0→1.1 and 1.1→2.0 are both picked and run in that
    /// order, while one targeting 1.0 is left out.
    /// </summary>
    internal IEnumerable<ISidecarUpgrader> GetMatchingUpgraders(Version sidecarVersion)
    {
      return from upgrader in this.sidecarUpgraders
             where upgrader.ToVersion > sidecarVersion
             orderby upgrader.FromVersion, upgrader.ToVersion
             select upgrader;
    }

    private void UpgradeCorrectionSettingsIfNeeded(ISidecar sidecar, ImageType imageType)
    {
      foreach (var inputItem in sidecar.FileSource.InputItems)
      {
        var correctionSettings = inputItem.CorrectionSettings as CorrectionSettings;
        if (correctionSettings != null)
        {
          correctionSettings.UpgradeSettingsIfNeeded(SettingsType.Standard, imageType);
        }
        else
        {
          Log.Helper.Sidecar().Warn(
            "Correction settings of the sidecar {0} are undefined (null).", sidecar.FileSource.Uuid);
        }
      }
    }

    private ISidecar UpgradeSidecarIfNeeded(ISidecar sidecar)
    {
      // The sidecar's Version string must parse as a System.Version, such as "1.0".
      var currentVersion = new Version(sidecar.Version);
      var matchingUpgraders = this.GetMatchingUpgraders(currentVersion).ToArray();

      if (!matchingUpgraders.Any())
      {
        return sidecar;
      }
  
      // The decorator wraps the read sidecar so upgraders can edit it, and it is returned in place
      // of the original.
      var editableSidecar = new EditableSidecarDecorator(sidecar);

      Log.Helper.Sidecar().Trace("Upgrading the sidecar {0}, version = {1}", sidecar.FileSource.Uuid, sidecar.Version);

      foreach (var upgrader in matchingUpgraders)
      {
        upgrader.Upgrade(editableSidecar);
        // After each step the version becomes that step's target in major.minor form, for example
        // "2.0".
        editableSidecar.Version = upgrader.ToVersion.ToString(2);
      }

      return editableSidecar;
    }

    private bool Export(IEnumerable<IDopItem> items, bool silently, out int numberOfSidecarExported)
    {
      if (items == null)
      {
        throw new ArgumentNullException("items");
      }

      numberOfSidecarExported = 0;

      bool exportUserCanceled = false;
      // Interactive exports start with prompting on, and silent exports start with it off.
      var promptForOverWrite = !silently;

      // Null sources and sources that are not file sources are dropped. Distinct relies on the
      // sources' own equality.
      var itemsArray = items.Select(x => x.Source).Where(x => x != null).OfType<IDopFileSource>().Distinct().ToArray();

      foreach (var source in itemsArray)
      {
        var status = this.SaveForFileSource(source, ref promptForOverWrite);
        // This flag is overwritten on every pass, so the return value reflects only whether the
        // last processed source failed.
        exportUserCanceled = status == SidecarSaveStatus.Failed;
        if (status == SidecarSaveStatus.Success)
        {
          numberOfSidecarExported++;
        }
        else if (!promptForOverWrite)
        {
          break;
        }
      }

      return !exportUserCanceled;
    }
  }
}
