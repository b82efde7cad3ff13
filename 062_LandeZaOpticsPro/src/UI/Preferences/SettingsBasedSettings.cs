/*
 * Base for preference objects backed by a Settings instance. The constructor rejects null, and
 * subclasses read and write through the protected Settings property. Save and Reload, both
 * overridable, delegate to that instance.
 */
using System;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.Preferences
{
    internal abstract class SettingsBasedSettings : ISettings
    {
        private Settings settings;

        internal SettingsBasedSettings(Settings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            this.settings = settings;
        }

        protected Settings Settings
        {
            get { return settings; }
        }

        public virtual void Save()
        {
            Settings.Save();
        }

        public virtual void Reload()
        {
            Settings.Reload();
        }
    }

}
