/*
 * Supplies a static table from EXIF metering modes to pictogram names and passes it to the generic
 * template converter base for lookup.
 */
using LandeZa.OpticsPro.Interfaces;
using System.Collections.Generic;

namespace Solvanex.Correction.Exif.Converters
{
  public class MeteringModeToTemplateConverter : ExifFieldToControlTemplateConverter<ExifMeteringMode>
  {
    private static readonly Dictionary<ExifMeteringMode, string> MeteringModeTemplateDictionary = new Dictionary<ExifMeteringMode, string>
    {
            { ExifMeteringMode.NotDefined , null },
            { ExifMeteringMode.Average, "MeteringCenterAvgPictogram" },
            { ExifMeteringMode.CenterWeightedAverage, "MeteringCenterAvgPictogram" },
            { ExifMeteringMode.Spot, "MeteringSpotMultiPictogram" },
            { ExifMeteringMode.MultiSpot, "MeteringSpotMultiPictogram" },
            { ExifMeteringMode.Pattern, "MeteringMultiSegmentPictogram" },
            { ExifMeteringMode.Partial, "MeteringPartialPictogram" },
            { ExifMeteringMode.Other, "MeteringMultiSegmentPictogram" },
        };

    public MeteringModeToTemplateConverter() : base(MeteringModeTemplateDictionary)
    {
    }
  }
}
