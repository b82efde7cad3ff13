/*
 * Switches the creative blur correction off when the settings ask for more than the activation
 * state allows. If the creative blur feature is not activated and Active holds true, Active is set
 * to false with notification and the method returns at once. Otherwise, if the soft focus feature
 * is not activated and the mode holds SoftFocus, Active is set to false as well. Both features
 * come in through the importing constructor, which throws ArgumentNullException when either is
 * null.
 */
using System;
using Solvanex.Correction.CreativeBlur.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.CreativeBlur.Validators
{
  /// <summary>
  /// Validator for the CreativeBlurCorrection.
  /// </summary>
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class CreativeBlurValidator : ICorrectionSettingsValidator
  {
    #region Fields

    readonly ICreativeBlurFeature creativeBlurFeature;
    readonly ISoftFocusFeature softFocusFeature;

    #endregion


    #region Constructors

    [ImportingConstructor]
    public CreativeBlurValidator(ICreativeBlurFeature creativeBlurFeature, ISoftFocusFeature softFocusFeature)
    {
      if (creativeBlurFeature == null)
      {
        throw new ArgumentNullException("creativeBlurFeature");
      }

      if (softFocusFeature == null)
      {
        throw new ArgumentNullException("softFocusFeature");
      }

      this.creativeBlurFeature = creativeBlurFeature;
      this.softFocusFeature = softFocusFeature;
    }
    #endregion


    #region Methods

    #region Public

    public ValidatorCompatibility Compatibility
    {
      get { return ValidatorCompatibility.All; }
    }

    public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
    {
      if (!creativeBlurFeature.IsActivated)
      {
        var activeParam = correctionsParameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Active);

        // The cast is done only after HasValue is confirmed, so a missing Active parameter leaves
        // the settings untouched.
        if (activeParam.HasValue && (bool)activeParam.GetValue())
        {
          activeParam.SetValue(false, notify: true);
          // Returning here skips the soft focus check, since a correction that is already off
          // needs no further restriction.
          return;
        }
      }

      if (!softFocusFeature.IsActivated)
      {
        var modeParam = correctionsParameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Mode);

        if (modeParam.HasValue && (CreativeBlurMode)modeParam.GetValue() == CreativeBlurMode.SoftFocus)
        {
          // Here Active is written without being read first, so it ends up false whatever it held
          // before.
          var activeParam = correctionsParameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Active);
          activeParam.SetValue(false, notify: true);
        }
      }
    }

    #endregion

    #endregion
  }
}
