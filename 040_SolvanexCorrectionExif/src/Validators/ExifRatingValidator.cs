/*
 * Puts each batch item's rating into the ExifRating correction parameter, or clears that parameter
 * when the item has no rating. It only acts when validation runs while a batch item is processed.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Exif.Validators
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class ExifRatingValidator : ICorrectionSettingsValidator, ISharedModule
  {
    private readonly IRatingHelper ratingHelper;

    [ImportingConstructor]
    public ExifRatingValidator([NotNull] IRatingHelper ratingHelper)
    {
      this.ratingHelper = ratingHelper;
    }

    public ValidatorCompatibility Compatibility
    {
      get
      {
        return ValidatorCompatibility.WhenBatchProcessingItem;
      }
    }

    public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
    {
      var item = data as IDopItem;
      // Data that is not an IDopItem is ignored, and the parameter stays unchanged.
      if (item != null)
      {
        var parameter = correctionsParameters.GetCorrectionParameter<IExifCorrection>(c => c.ExifRating);
        Rating? rating = ratingHelper.GetRating(item);
        if (rating != null)
        {
          // The null case is handled below, so this stores the rating as an unsigned integer.
          uint value = (uint)rating.GetValueOrDefault();
          parameter.SetValue(value, true);
        }
        else
        {
          parameter.RemoveValue(true);
        }
      }
    }
  }
}
