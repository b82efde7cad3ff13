/*
 * Decides which noise removal method a correction settings object actually uses by reading its
 * stored NoiseRemovalMethod and Active parameters and combining them with the prime activation
 * state. A stored Prime choice counts as Prime only while prime is activated; otherwise it counts
 * as High. For the same parameter values, the two public checks therefore never both return true.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

namespace Solvanex.Correction.Noise.Helper
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NoiseCorrectionHelper : INoiseCorrectionHelper, ISharedModule
    {
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly IPrimeFeature primeFeature;

        [ImportingConstructor]
        public NoiseCorrectionHelper(ICorrectionSettingsService correctionSettingsService, IPrimeFeature primeFeature)
        {
            if (correctionSettingsService == null)
                throw new ArgumentNullException("correctionSettingsService");
            if (primeFeature == null)
                throw new ArgumentNullException("primeFeature");

            this.correctionSettingsService = correctionSettingsService;
            this.primeFeature = primeFeature;
        }

        public bool IsPrimeEnabled(ICorrectionSettings settings)
        {
            return primeFeature.IsActivated && IsNoiseRemovalMethodEnabled(settings, NoiseRemovalMethod.Prime);
        }

        public bool IsHighEnabled(ICorrectionSettings settings)
        {
            // Example: the stored method is Prime, the correction is active and prime is not
            // activated. The first term is false and the second is true, so the settings count as
            // High.
            return IsNoiseRemovalMethodEnabled(settings, NoiseRemovalMethod.High) || (!primeFeature.IsActivated && IsNoiseRemovalMethodEnabled(settings, NoiseRemovalMethod.Prime));
        }

        private bool IsNoiseRemovalMethodEnabled(ICorrectionSettings settings, NoiseRemovalMethod removalMethod)
        {
            if (settings != null)
            {
                // A null settings object, or a method parameter without a value, gives false
                // instead of throwing.
                var noiseRemovalMethodParameter = correctionSettingsService.GetReadOnlyParameter<INoiseCorrection>(settings, c => c.NoiseRemovalMethod);
                if (noiseRemovalMethodParameter.HasValue && (NoiseRemovalMethod)noiseRemovalMethodParameter.GetValue() == removalMethod)
                {
                    // Active is read only after the method matches, so an inactive correction with
                    // the matching method still gives false.
                    var isActivatedParameter = correctionSettingsService.GetReadOnlyParameter<INoiseCorrection>(settings, c => c.Active);
                    return isActivatedParameter.HasValue && (bool)isActivatedParameter.GetValue();
                }
            }
            return false;
        }

    }
}
