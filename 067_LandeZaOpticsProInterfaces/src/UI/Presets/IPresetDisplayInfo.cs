namespace LandeZa.OpticsPro.Interfaces.UI.Presets
{
  /// <summary>
  /// Presenter interface to be used to bind presets on a control.
  /// </summary>
  public interface IPresetDisplayInfo
  {
    /// <summary>
    /// Represent the name of the preset
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Represent whether that item is a container for other presets
    /// </summary>
    bool IsContainer { get; }
  }
}
