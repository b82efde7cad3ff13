/*
 * Supplies a fixed table from EXIF exposure-program values to template resource names and hands it
 * to the generic template converter base, which does the lookup. The table is static, so every
 * instance shares one copy built once.
 */
using LandeZa.OpticsPro.Interfaces;
using System.Collections.Generic;

namespace Solvanex.Correction.Exif.Converters
{
  public class ExposureProgramToTemplateConverter : ExifFieldToControlTemplateConverter<ExifExposureProgram>
  {
    private static readonly Dictionary<ExifExposureProgram, string> ExposureProgramTemplateDictionary = new Dictionary<ExifExposureProgram, string>
    {
            { ExifExposureProgram.NotDefined, null },
            { ExifExposureProgram.Manual, "ManualIcon" },
            { ExifExposureProgram.NormalProgram, "NormalIcon" },
            { ExifExposureProgram.AperturePriority, "AperturePriorityIcon" },
            { ExifExposureProgram.ShutterPriority, "ShutterPriorityIcon" },
            { ExifExposureProgram.CreativeProgram, "CreativeProgramIcon" },
            { ExifExposureProgram.ActionProgram, "ModeSportPictogram" },
            { ExifExposureProgram.PortraitMode, "PortraitPictogram" },
            { ExifExposureProgram.LandscapeMode, "LandscapePictogram" },
            { ExifExposureProgram.NightMode, "NightPictogram" }
        };

    public ExposureProgramToTemplateConverter() : base(ExposureProgramTemplateDictionary)
    {
    }
  }
}
