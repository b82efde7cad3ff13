/*
 * Holds the pupil visibility preferences. ShowPupils is stored in user settings and persisted only
 * when SavePreferences runs. TemporarilyShowPupils lives in memory for this instance only.
 */
using System;

using Solvanex.Correction.RedEyes.Properties;

namespace Solvanex.Correction.RedEyes.PreviewTool
{
    public class RedEyesPreferencesController : IRedEyesPreferencesController
    {
        public bool ShowPupils
        {
            get { return Settings.Default.ShowPupils; }
            // Raises ShowPupilsChanged on every set, even when the value is unchanged.
            // TemporarilyShowPupils raises its event only on a real change.
            set
            {
                Settings.Default.ShowPupils = value; 
                ShowPupilsChanged?.Invoke();
            }
        }

        public event Action ShowPupilsChanged;

        private bool temporarilyShowPupils = false;
        public bool TemporarilyShowPupils
        {
            get { return temporarilyShowPupils; }
            set
            {
                if (temporarilyShowPupils != value)
                {
                    temporarilyShowPupils = value;
                    TemporarilyShowPupilsChanged?.Invoke();
                }
            }
        }
        public event Action TemporarilyShowPupilsChanged;

        public void SavePreferences()
        {
            Settings.Default.Save();
        }
    }
}
