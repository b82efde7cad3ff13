/*
 * Switches the edge-defect correction off in preview and batch processing whenever the feature is
 * not activated. It writes false only when Active currently holds true. If the feature is
 * activated, or Active is unset or already false, the parameters are left untouched.
 */
using System;
using Solvanex.Correction.EdgeDefects.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.EdgeDefects.Validators
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class EdgeDefectsValidator : ICorrectionSettingsValidator, ISharedModule
  {
    private readonly IEdgeDefectsFeature feature;

    [ImportingConstructor]
    public EdgeDefectsValidator(IEdgeDefectsFeature feature)
    {
      if (feature == null)
        throw new ArgumentNullException("feature");
      this.feature = feature;
    }

    public ValidatorCompatibility Compatibility
    {
      get
      {
        return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem;
      }
    }

    public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
    {       
      // An activated feature allows any stored setting, so validation stops here.
      if (this.feature.IsActivated)
        return;
      ICorrectionParameter correctionParameter = correctionsParameters.GetCorrectionParameter<IEdgeDefectsCorrection>((c => (object) c.Active));
      if (!correctionParameter.HasValue || !(bool) correctionParameter.GetValue())
        return;
      correctionParameter.SetValue((object) false, true);
    }
  }
}
