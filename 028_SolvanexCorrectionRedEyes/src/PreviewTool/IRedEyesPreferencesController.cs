using System;

namespace Solvanex.Correction.RedEyes.PreviewTool
{
    /// <summary>
    /// Represents a red eye tool preferences controller
    /// </summary>
    public interface IRedEyesPreferencesController
    {
        #region Events

        /// <summary>
        /// Occurs when the show pupils preference have changed
        /// </summary>
        event Action ShowPupilsChanged;

        /// <summary>
        /// Occurs when the temporarily show pupils preference have changed
        /// </summary>
        event Action TemporarilyShowPupilsChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Get/set the show pupils preferences
        /// </summary>
        bool ShowPupils { get; set; }

        /// <summary>
        /// Get/set the temporarily show pupils preferences
        /// </summary>
        bool TemporarilyShowPupils { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Save preferences
        /// </summary>
        void SavePreferences();
        #endregion
    }

}
