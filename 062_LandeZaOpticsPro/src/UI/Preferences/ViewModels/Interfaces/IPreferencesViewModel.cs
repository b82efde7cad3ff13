namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// Base contract of the preferences view models.
    /// </summary>
    public interface IPreferencesViewModel
    {
        /// <summary>
        /// Saves the preferences.
        /// </summary>
        void Save();
    }
}
