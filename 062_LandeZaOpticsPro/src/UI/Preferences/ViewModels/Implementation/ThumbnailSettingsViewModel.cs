/*
 * Exposes six thumbnail overlay options as bindable properties. Each one reads from and writes
 * straight to the injected thumbnail settings object. Setters raise change notification through an
 * expression, so the property name comes from the lambda rather than from a string. Save hands the
 * work to the settings object.
 */
using LandeZa.OpticsPro.Interfaces.Preferences;
using System;
using System.Linq.Expressions;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
    public class ThumbnailSettingsViewModel : PreferencesViewModel, IThumbnailSettingsViewModel
    {
        private readonly IThumbnailSettings thumbnailSettings;

        /// <summary>
        /// A null settings object is rejected here, so every property and Save can use the field
        /// without a check.
        /// </summary>
        public ThumbnailSettingsViewModel(IThumbnailSettings thumbnailSettings)
        {
            if (thumbnailSettings == null)
            {
                throw new ArgumentNullException("thumbnailSettings");
            }

            this.thumbnailSettings = thumbnailSettings;
        }

        public PrefsShowThumbnail PrefsShowThumbnailName
        {
            get { return this.ThumbnailSettings.PrefsShowThumbnailName; }
            // The value is written before the notification, so bound views that read it back see
            // the stored value. The notification fires even when the value does not change, and
            // the other five setters follow the same steps.
            set
            {
                this.ThumbnailSettings.PrefsShowThumbnailName = value;
                this.RaisePropertyChanged(() => this.PrefsShowThumbnailName);
            }
        }

        public PrefsShowThumbnail PrefsShowThumbnailState
        {
            get { return this.ThumbnailSettings.PrefsShowThumbnailState; }
            set
            {
                this.ThumbnailSettings.PrefsShowThumbnailState = value;
                this.RaisePropertyChanged(() => this.PrefsShowThumbnailState);
            }
        }

        public PrefsShowThumbnail PrefsShowThumbnailYNP
        {
            get { return this.ThumbnailSettings.PrefsShowThumbnailYNP; }
            set
            {
                this.ThumbnailSettings.PrefsShowThumbnailYNP = value;
                this.RaisePropertyChanged(() => this.PrefsShowThumbnailYNP);
            }
        }

        public PrefsShowThumbnail PrefsShowThumbnailStars
        {
            get { return this.ThumbnailSettings.PrefsShowThumbnailStars; }
            set
            {
                this.ThumbnailSettings.PrefsShowThumbnailStars = value;
                this.RaisePropertyChanged(() => this.PrefsShowThumbnailStars);
            }
        }

        public PrefsShowThumbnail PrefsShowThumbnailLandezaModule
        {
            get { return this.ThumbnailSettings.PrefsShowThumbnailLandezaModule; }
            set
            {
                this.ThumbnailSettings.PrefsShowThumbnailLandezaModule = value;
                this.RaisePropertyChanged(() => this.PrefsShowThumbnailLandezaModule);
            }
        }

        public PrefsShowThumbnail PrefsShowThumbnailDelete
        {
            get { return this.ThumbnailSettings.PrefsShowThumbnailDelete; }
            set
            {
                this.ThumbnailSettings.PrefsShowThumbnailDelete = value;
                this.RaisePropertyChanged(() => this.PrefsShowThumbnailDelete);
            }
        }

        /// <summary>
        /// Protected, so subclasses reach the same settings instance that the properties write to.
        /// </summary>
        protected IThumbnailSettings ThumbnailSettings
        {
            get { return thumbnailSettings; }
        }

        /// <summary>
        /// The work of saving is left entirely to the settings object's own Save.
        /// </summary>
        public override void Save()
        {
            this.ThumbnailSettings.Save();
        }
    }
}
