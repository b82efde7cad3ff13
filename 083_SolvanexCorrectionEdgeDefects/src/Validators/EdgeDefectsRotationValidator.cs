/*
 * Turns a fixed edge position into the matching edge of a rotated item before preview or batch
 * processing. When the correction is active and the position names an edge, it is shifted by
 * quarter turns according to the rotation from RotationHelper. The shifted position is then
 * written back into the parameters.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System.ComponentModel.Composition;
using PelveNex.UI;

namespace Solvanex.Correction.EdgeDefects.Validators
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class EdgeDefectsRotationValidator : ICorrectionSettingsValidator, ISharedModule
  {
    public ValidatorCompatibility Compatibility
    {
      get
      {
        return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem;
      }
    }

    public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
    {
      // Data that is not an item has no rotation, so the settings are left untouched.
      IDopItem solvanexItem = data as IDopItem;
      if (solvanexItem == null)
        return;
      // Nothing changes unless the Active parameter holds a value and that value is true.
      ICorrectionParameter activeParameter = correctionsParameters.GetCorrectionParameter<IEdgeDefectsCorrection>((c => c.Active));
      if (!activeParameter.HasValue || !(bool) activeParameter.GetValue())
        return;
      ICorrectionParameter positionParameter = correctionsParameters.GetCorrectionParameter<IEdgeDefectsCorrection>((c => c.Position));
      EdgeDefectsPosition defectsPosition = (EdgeDefectsPosition)positionParameter.GetValue();
      // Random and Undefined name no edge, so there is nothing to rotate.
      if (defectsPosition == EdgeDefectsPosition.Random || defectsPosition == EdgeDefectsPosition.Undefined)
        return;
      positionParameter.SetValue(this.GetRotatedPosition(solvanexItem, defectsPosition), true);
    }

    private EdgeDefectsPosition GetRotatedPosition(IDopItem solvanexItem, EdgeDefectsPosition position)
    {
      if (solvanexItem == null)
        return position;
      // The value moves modulo 4, and a result of 0 is replaced by Bottom; for example, a value of
      // 1 at 90 degrees becomes (1+3)%4 = 0, which returns Bottom. Rotations not listed, such as
      // 0, keep the value as is.
      int positionValue = (int) position;
      switch (RotationHelper.Instance.ComputeItemRotationInDegrees(solvanexItem))
      {
        case -270:
        case 90:
          positionValue = (positionValue + 3) % 4;
          break;
        case -180:
        case 180:
          positionValue = (positionValue + 2) % 4;
          break;
        case -90:
        case 270:
          positionValue = (positionValue + 1) % 4;
          break;
      }
      if (positionValue == 0)
        return EdgeDefectsPosition.Bottom;
      return (EdgeDefectsPosition) positionValue;
    }
  }
}
