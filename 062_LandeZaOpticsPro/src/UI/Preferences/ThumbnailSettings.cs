/*
 * Exposes six thumbnail display options as PrefsShowThumbnail values, while the application
 * settings store them as integers. Each getter passes the stored integer through GetShowThumbnail,
 * which turns any value that matches no enum member into AlwaysOn. Each setter writes the enum
 * back as an int, with no checks and no change events. The settings object comes from the base
 * class, built either from the application default or from one passed to the internal constructor.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Processing;
using LandeZa.OpticsPro.Interfaces.Preferences;
using Solvanex.Mvvm.DialogBox;
using Solvanex.Mvvm;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.Preferences
{
    /// <summary>
    /// With the Shared policy, a MEF container gives one instance to every importer, so all of them
    /// read and write the same settings object.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ThumbnailSettings : SettingsBasedSettings, IThumbnailSettings
    {


        /// <summary>Initialize <c>Classname()</c> with default parameters.</summary>
        public  ThumbnailSettings() : this(LandeZa.OpticsPro.Properties.Settings.Default) 
        {
        }
        /// <summary>Initialize <c>Classname()</c> with specified parameters.</summary>
        internal ThumbnailSettings(LandeZa.OpticsPro.Properties.Settings settings)
            :base(settings)
        {
        }
        #region IThumbnailSettings Members

        /// <summary>Get and Set PrefsShowThumbnailName.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailName
        {
            get
            {
                return GetShowThumbnail(Settings.PrefsShowThumbnailName);
            }
            set
            {
                // Any enum value is cast and stored as it is; a value outside the defined members
                // is saved, then read back as AlwaysOn.
                Settings.PrefsShowThumbnailName = (int)value;

            }
        }

        /// <summary>Get and Set PrefsShowThumbnailState.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailState
        {
            get
            {
                return GetShowThumbnail(Settings.PrefsShowThumbnailState);
            }
            set
            {
                Settings.PrefsShowThumbnailState = (int)value;
            }
        }

        /// <summary>Get and Set PrefsShowThumbnailYNP.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailYNP
        {
            get
            {
                return GetShowThumbnail(Settings.PrefsShowThumbnailYNP);
            }
            set
            {
                Settings.PrefsShowThumbnailYNP = (int)value;
            }
        }

        /// <summary>Get and Set PrefsShowThumbnailStars.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailStars
        {
            get
            {
                return GetShowThumbnail(Settings.PrefsShowThumbnailStars);
            }
            set
            {
                Settings.PrefsShowThumbnailStars = (int)value;
            }
        }

        /// <summary>Get and Set PrefsShowThumbnailLandezaModule.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailLandezaModule
        {
            get
            {
                return GetShowThumbnail(Settings.PrefsShowThumbnailLandezaModule);
            }
            set
            {
                Settings.PrefsShowThumbnailLandezaModule = (int)value;
            }
        }

        /// <summary>Get and Set PrefsShowThumbnailDelete.</summary>
        public PrefsShowThumbnail PrefsShowThumbnailDelete
        {
            get
            {
                return GetShowThumbnail(Settings.PrefsShowThumbnailDelete);
            }
            set
            {
                Settings.PrefsShowThumbnailDelete = (int)value;
            }
        }

        #endregion

        #region Private Methods
        private PrefsShowThumbnail GetShowThumbnail(int value)
        {
            // Falling back to AlwaysOn means a stored integer that names no member never reaches
            // callers as an undefined enum value, and reading never fails on a bad number.
            if (!Enum.IsDefined(typeof(PrefsShowThumbnail), value))
                return PrefsShowThumbnail.AlwaysOn;
            else
                return (PrefsShowThumbnail)value;
        }
        #endregion
    }
}
