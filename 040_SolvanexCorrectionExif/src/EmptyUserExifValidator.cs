namespace Solvanex.Correction.Exif
{
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.CorrectionEngine.Settings;

    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    class EmptyUserExifValidator : ICorrectionSettingsValidator
    {
        #region Implementation of ICorrectionSettingsValidator

        public ValidatorCompatibility Compatibility
        {
            get
            {
                // The flags are combined, so the validator reports compatibility for both Default
                // and Preset.
                return ValidatorCompatibility.Default | ValidatorCompatibility.Preset;
            }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // The as cast gives null for other ICorrectionSettings implementations. In that case
            // the notification toggling is skipped, but empty values are still removed.
            var correctionSettings = correctionsParameters.CorrectionSettings as CorrectionSettings;

            try
            {
                if (correctionSettings != null)
                {
                    correctionSettings.DisableUserModifiedNotification();
                }

                var exifAuthorParameter = correctionsParameters.GetCorrectionParameter<IExifCorrection>(c => c.ExifAuthor);
                // A value that is not a string also counts as empty here, because the as cast
                // yields null.
                if (exifAuthorParameter.HasValue && string.IsNullOrEmpty(exifAuthorParameter.GetValue() as string))
                {
                    exifAuthorParameter.RemoveValue(true);
                }

                var exifCopyrightParameter = correctionsParameters.GetCorrectionParameter<IExifCorrection>(c => c.ExifCopyright);
                if (exifCopyrightParameter.HasValue && string.IsNullOrEmpty(exifCopyrightParameter.GetValue() as string))
                {
                    exifCopyrightParameter.RemoveValue(true);
                }
            }
            finally
            {
                if (correctionSettings != null)
                {
                    correctionSettings.EnableUserModifiedNotification();
                }
            }
        }

        #endregion
    }
}
