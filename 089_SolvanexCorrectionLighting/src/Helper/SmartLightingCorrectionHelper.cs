/*
 * Maps the lighting correction stored in a settings object to a smart lighting generation. It
 * reads the read-only Active flag and then the LightingMode through the injected settings service.
 * It returns V7 for Legacy, V9 for ManualV2, v10 for the four V3 modes, and Undefined in every
 * other case. The composition container creates one shared instance.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Lighting.Helper
{
    using ICorrectionSettingsService = PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionSettingsService;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SmartLightingCorrectionHelper : ISmartLightingCorrectionHelper
    {
        #region Constructors

        [ImportingConstructor]
        public SmartLightingCorrectionHelper(
            ICorrectionSettingsService correctionSettingsService)
        {
            // Rejecting null here lets GetSmartLightingMode use the service without checking it
            // again.
            if (correctionSettingsService == null)
            {
                throw new ArgumentNullException(nameof(correctionSettingsService));
            }

            this.correctionSettingsService = correctionSettingsService;
        }

        #endregion

        #region Public methods

        public SmartLightingMode GetSmartLightingMode(ICorrectionSettings settings)
        {
            if (settings != null)
            {
                var lightingStatus =
                    correctionSettingsService.GetReadOnlyParameter<ILightingCorrection>(settings,
                        c => c.Active);

                // The mode is read only when Active is present and true, so a disabled correction
                // yields Undefined whatever mode is stored.
                if (lightingStatus.HasValue && lightingStatus.GetValue<bool>())
                {
                    var lightingMode =
                        correctionSettingsService.GetReadOnlyParameter<ILightingCorrection>(settings,
                            c => c.LightingMode);
                    if (lightingMode.HasValue)
                    {
                        // Several V3 variants collapse to one result, for example StrongV3 and
                        // ManualV3 both give v10.
                        switch (lightingMode.GetValue<LightingMode>())
                        {
                            case LightingMode.Legacy:
                                return SmartLightingMode.V7;
                            case LightingMode.ManualV2:
                                return SmartLightingMode.V9;
                            case LightingMode.ManualV3:
                            case LightingMode.SlightV3:
                            case LightingMode.MediumV3:
                            case LightingMode.StrongV3:
                                return SmartLightingMode.v10;
                        }
                    }
                }
            }

            // Returned for null settings, inactive or unset lighting, a missing mode value, or any
            // LightingMode not listed in the switch.
            return SmartLightingMode.Undefined;
        }

        #endregion

        #region Fields

        private readonly ICorrectionSettingsService correctionSettingsService;
        #endregion
    }
}
