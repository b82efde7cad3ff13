namespace LandeZa.OpticsPro.Interfaces.Preferences {
    /// <summary>
    /// Settings that are saved to and reloaded from the settings file.
    /// </summary>
    public interface ISettings {
        /// <summary>
        /// Saves the current values in the settings file
        /// </summary>
        void Save();

        /// <summary>
        /// Reloads the current values in the settings file
        /// </summary>
        void Reload();
    }
}
