using System.Configuration;
using System.Windows;

// ReSharper disable once CheckNamespace
namespace Solvanex.UI.WindowSettings
{
    /// <summary>
    /// Defines the settings settings class as used by the rest of the library.
    /// </summary>
    public class WindowApplicationSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// The settings key keeps this instance's stored values apart, so windows using different
        /// keys do not overwrite each other.
        /// </summary>
        public WindowApplicationSettings(string settingKey) : base(settingKey)
        {
            // Runs in the constructor so values from the previous application version are merged
            // in before any property is read.
            UpgradeSettingsIfNeeded();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main window
        /// should be the top most window.
        /// </summary>
        /// <value>
        /// <c>true</c> if window should be on top; otherwise, <c>false</c>.
        /// </value>
        [UserScopedSetting]
        public bool? TopMost
        {
            get { return (bool?)this["TopMost"]; }
            set { this["TopMost"] = value; }
        }

        /// <summary>
        /// Gets or sets a last window visual state.
        /// </summary>
        [UserScopedSetting]
        public WindowState? State
        {
            get { return (WindowState?)this["State"]; }
            set { this["State"] = value; }
        }

        /// <summary>
        /// Gets or sets last application's main window size and position.
        /// </summary>
        [UserScopedSetting]
        public Rect? WindowBounds
        {
            get { return (Rect?)this["WindowBounds"]; }
            set { this["WindowBounds"] = value; }
        }

        /// <summary>
        /// Gets or sets last application's main window size and position for <c>Normal</c> (non-<c>WindowState.Normal</c>)
        /// state.
        /// </summary>
        /// <remarks>
        /// The usage of this property/tracking is relevant even for <c>WindowState.Normal</c>, but very context-specific.
        /// See <see cref="WindowSettings.RestoreBounds"/> for more info.
        /// </remarks>
        [UserScopedSetting]
        public Rect? RestoreBounds
        {
            get { return (Rect?)this["RestoreBounds"]; }
            set { this["RestoreBounds"] = value; }
        }

        /// <summary>
        /// Gets or sets last application's main window DPI-scale level.
        /// </summary>
        [UserScopedSetting]
        public double? DpiScale
        {
            get { return (double?)this["DpiScale"]; }
            set { this["DpiScale"] = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we should upgrade settings from earlier version.
        /// </summary>
        /// <value>
        ///   <c>true</c> if upgrade is needed; otherwise, <c>false</c>.
        /// </value>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool NeedUpgrade
        {
            get { return (bool)this["NeedUpgrade"]; }
            set { this["NeedUpgrade"] = value; }
        }

        /// <summary>
        /// Upgrades the settings is needed.
        /// </summary>
        private void UpgradeSettingsIfNeeded()
        {
            // Upgrade copies the previous version's stored values into this instance.
            if (NeedUpgrade)
            {
                Upgrade();
                // Cleared after Upgrade, because Upgrade can overwrite the flag with whatever the
                // previous version stored.
                NeedUpgrade = false;
            }
        }
    }
}
