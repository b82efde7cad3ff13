/*
 * Maps every listed EXIF flash-mode value to one of three pictogram names (off, on or auto) and
 * passes that table to the generic template converter base, which performs the lookup. Many flash
 * values share a pictogram, so the table collapses the detailed flash states into three icons.
 * Only the listed values have entries, and none of them maps to null.
 */
using LandeZa.OpticsPro.Interfaces;
using System.Collections.Generic;

namespace Solvanex.Correction.Exif.Converters
{
  public class FlashModeToTemplateConverter : ExifFieldToControlTemplateConverter<ExifFlashMode>
  {
    /// <summary>
    /// Static and read-only, so all instances share one table built when the type is initialized;
    /// supporting another flash value means adding a row here with one of the three existing names.
    /// </summary>
    private static readonly Dictionary<ExifFlashMode, string> FlashModeTemplateDictionary = new Dictionary<ExifFlashMode, string>
    {
            { ExifFlashMode.ExifFlashMode0  ,      "FlashOffPictogram" },
            { ExifFlashMode.ExifFlashMode01,        "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode05,  "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode07, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode08,    "FlashOffPictogram" },
            { ExifFlashMode.ExifFlashMode09, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode0D, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode0F, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode10, "FlashOffPictogram" },
            { ExifFlashMode.ExifFlashMode14,  "FlashOffPictogram" },
            { ExifFlashMode.ExifFlashMode18, "FlashAutoPictogram" },
            { ExifFlashMode.ExifFlashMode19, "FlashAutoPictogram" },
            { ExifFlashMode.ExifFlashMode1D, "FlashAutoPictogram" },
            { ExifFlashMode.ExifFlashMode1F, "FlashAutoPictogram" },
            { ExifFlashMode.ExifFlashMode20, "FlashOffPictogram" },
            { ExifFlashMode.ExifFlashMode30, "FlashOffPictogram" },
            { ExifFlashMode.ExifFlashMode41, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode45, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode47, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode49, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode4D, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode4F, "FlashOnPictogram" },
            { ExifFlashMode.ExifFlashMode50, "FlashOffPictogram" },
            { ExifFlashMode.ExifFlashMode58, "FlashAutoPictogram" },
            { ExifFlashMode.ExifFlashMode59, "FlashAutoPictogram" },
            { ExifFlashMode.ExifFlashMode5D, "FlashAutoPictogram" },
            { ExifFlashMode.ExifFlashMode5F, "FlashAutoPictogram" }
        };

    /// <summary>
    /// The shared table is handed to the base constructor, so this class adds no conversion logic
    /// of its own.
    /// </summary>
    public FlashModeToTemplateConverter() : base(FlashModeTemplateDictionary)
    {
    }
  }
}
