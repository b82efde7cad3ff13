/*
 * Holds a preset built directly from a storage name, a display name and correction settings, with
 * all values fixed at construction and no file reading or writing.
 */
namespace DopCorrectionEngine.Settings.IO.Presets
{
  using LandeZa.OpticsPro.Interfaces;

  public class CustomPreset : IPreset
  {
    /// <summary>
    /// Throws ArgumentNullException for an empty storage or display name as well as a null one. The
    /// settings object is stored as given.
    /// </summary>
    public CustomPreset(string storageName, string displayName, ICorrectionSettings settings, bool isSystem)
    {
      if (string.IsNullOrEmpty(storageName))
      {
        throw new System.ArgumentNullException("storageName");
      }

      if (string.IsNullOrEmpty(displayName))
      {
        throw new System.ArgumentNullException("displayName");
      }

      if (settings == null)
      {
        throw new System.ArgumentNullException("settings");
      }

      this.DisplayName = displayName;
      this.CorrectionSettings = settings;
      this.IsSystem = isSystem;
      this.StoragePath = storageName;
    }

    public string Version
    {
      get
      {
        return "1.0";
      }
    }

    public bool IsSystem { get; private set; }

    /// <summary>
    /// System presets get 0 and all others get 1.
    /// </summary>
    public int DisplayOrder 
    {
      get
      {
        return this.IsSystem ? 0 : 1;
      }
    }

    public string DisplayName { get; private set; }

    public string Description { get; private set; }

    public string StoragePath { get; private set; }

    /// <summary>
    /// The storage name is returned unchanged. Unlike DopPreset, no presets-folder prefix is
    /// removed.
    /// </summary>
    public string UniqueName 
    { 
      get
      {
        return this.StoragePath;
      }
    }

    public ICorrectionSettings CorrectionSettings { get; private set; }

    public IDopItem AssociatedItem { get { return null; } }

    public ICorrectionSettings SourceSettings { get { return this.CorrectionSettings; } }

    public string Category
    {
      get { return null; }
    }
  }
}
