/*
 * Forces the blur radius to 0, with notification, whenever the mode parameter is present and holds
 * SoftFocus. It leaves the settings untouched if the mode is missing or is any other value. The
 * class keeps no state and applies under every compatibility.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.CreativeBlur.Validators
{
  /// <summary>
  /// Validator for the CreativeBlurCorrection.
  /// </summary>
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class SoftFocusValidator : ICorrectionSettingsValidator
  {
    #region Methods

    #region Public

    public ValidatorCompatibility Compatibility
    {
      get { return ValidatorCompatibility.All; }
    }

    public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
    {
      var modeParam = correctionsParameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Mode);

      if (modeParam.HasValue && modeParam.GetValue<CreativeBlurMode>() == CreativeBlurMode.SoftFocus)
      {
        // Radius is written even when it is already 0.
        correctionsParameters.GetCorrectionParameter<ICreativeBlurCorrection>(c => c.Radius).SetValue(0f, notify: true);
      }
    }

    #endregion

    #endregion
  }
}
