/*
 * Before an item is previewed, copies the user interface's low-scale noise reduction preview flag
 * into the noise correction's raw-preview parameter of the corrections being validated.
 */
using PostSharp.Patterns.Model;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Noise.Validator
{
   [NotifyPropertyChanged]
   [PartCreationPolicy(CreationPolicy.Shared)]
    public class NoiseCorrectionValidator : ICorrectionSettingsValidator, ISharedModule
   {
       private readonly LandeZa.OpticsPro.Interfaces.Preferences.IUISettings uiSettings;

       [ImportingConstructor]
       public NoiseCorrectionValidator(LandeZa.OpticsPro.Interfaces.Preferences.IUISettings uiSettings)
       {
           // Rejecting null here lets ValidateSettings read uiSettings without checking it.
           if (uiSettings == null)
           {
               throw new ArgumentNullException("uiSettings");
           }

           this.uiSettings = uiSettings;
       }

       #region ICorrectionSettingsValidator Members
       public ValidatorCompatibility Compatibility
       {
           get
           {
               return ValidatorCompatibility.WhenPreviewProcessingItem;
           }

       }

       public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
       {
           if (correctionsParameters == null)
           {
               throw new ArgumentNullException("correctionsParameters");
           }

           // The parameter is selected by a lambda naming NoisePreviewRawEnable on
           // INoiseCorrection; the data argument is not used.
           correctionsParameters.GetCorrectionParameter<INoiseCorrection>(c => c.NoisePreviewRawEnable).SetValue(this.uiSettings.NoiseReductionLowScalePreviewEnabled, true);
       }
       #endregion
   }
}
