namespace PelveNex.UI
{
    /// <summary>
    /// Loads and saves the preferences
    /// </summary>
    public interface IPreferenceManager
    {
        /// <summary>
        /// Loads the preferences
        /// </summary>
        void LoadPreferences();

        /// <summary>
        /// Saves the preferences
        /// </summary>
        void SavePreferences();
    }
}
