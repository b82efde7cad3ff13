using System.ComponentModel.Composition;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Exif.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class EmptyUserExifValidator : ICorrectionSettingsValidator
    {
        #region ICorrectionSettingsValidator
        /// <summary>
        /// Gets the compatibility.
        /// </summary>
        /// <value>
        /// The compatibility.
        /// </value>
        public ValidatorCompatibility Compatibility => ValidatorCompatibility.All;

        /// <summary>
        /// Validates the settings.
        /// </summary>
        /// <param name="correctionsParameters">The corrections parameters.</param>
        /// <param name="data">The data.</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // The as cast yields null for any other settings implementation, and then both
            // notification toggles are skipped while the parameters are still cleaned.
            var userSettings = correctionsParameters.CorrectionSettings as CorrectionSettings;

            try
            {
                if (userSettings != null)
                {
                    // We temporarily disable notifications
                    userSettings.DisableUserModifiedNotification();
                }

                var exifAuthor = correctionsParameters.GetCorrectionParameter<IExifCorrection>(c => c.ExifAuthor);
                // GetValue is cast with as string, so a value that is not a string also passes
                // IsNullOrEmpty and is removed along with null and empty strings.
                if (exifAuthor.HasValue && string.IsNullOrEmpty(exifAuthor.GetValue() as string))
                {
                    exifAuthor.RemoveValue(true);
                }

                var exifCopyright = correctionsParameters.GetCorrectionParameter<IExifCorrection>(c => c.ExifCopyright);
                if (exifCopyright.HasValue && string.IsNullOrEmpty(exifCopyright.GetValue() as string))
                {
                    exifCopyright.RemoveValue(true);
                }
            }
            finally
            {
                if (userSettings != null)
                {
                    // We enable back notifications
                    userSettings.EnableUserModifiedNotification();
                }
            }
        }
        #endregion
    }
}
