/*
 * Runs only when the initial preset is applied, and deals with a noise-removal method of Prime. If
 * the PrimePreviewEnabled flag was false when the validator was constructed, Prime is replaced by
 * High. Otherwise Prime is written back unchanged. Other methods, and a parameter that has no
 * value, are left alone. The flag is captured once, in the parameterless constructor.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Noise.Properties;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Validator
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    internal class NoiseMethodValidator : ICorrectionSettingsValidator, ISharedModule
    {
        public NoiseMethodValidator () : 
            this (Settings.Default.PrimePreviewEnabled)
        {
        }

        /// <summary>
        /// Takes the flag directly so the choice can be supplied without reading Settings.
        /// </summary>
        internal NoiseMethodValidator (bool isPrimePreviewEnabled)
        {
            this.isPrimePreviewEnabled = isPrimePreviewEnabled;
        }

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenApplyingInitialPreset; }
        }

        public void ValidateSettings (ICorrectionsParameters correctionsParameters, object data)
        {
            var noiseMethod = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.NoiseRemovalMethod);
            if (noiseMethod.HasValue && (NoiseRemovalMethod)noiseMethod.GetValue () == NoiseRemovalMethod.Prime)
            {
                // With the flag set, this writes Prime back over Prime, so only the false case
                // changes the method.
                noiseMethod.SetValue (this.isPrimePreviewEnabled ? NoiseRemovalMethod.Prime : NoiseRemovalMethod.High);
            }
        }

        private readonly bool isPrimePreviewEnabled;
    }
}
