using LandeZa.OpticsPro.Interfaces;
using System.Collections.Generic;

namespace Solvanex.Correction.Exif.Converters
{
  /// <summary>
  /// Maps each flash mode to one of three template names: on, off or auto. Lookup itself happens in
  /// the generic base class.
  /// </summary>
  public class FlashModeToTemplateConverter : ExifFieldToControlTemplateConverter<ExifFlashMode>
  {
    /// <summary>
    /// Several modes share a template, so adding a mode means adding a row here. Duplicate keys
    /// throw when the static initializer runs, which fails the type's first use.
    /// </summary>
    private static readonly Dictionary<ExifFlashMode, string> FlashModeTemplateDictionary = new Dictionary<ExifFlashMode, string>
    {
            { ExifFlashMode.FlashNo  ,      "FlashOffPictogram" },
            { ExifFlashMode.FlashOn,        "FlashOnPictogram" },
            { ExifFlashMode.FlashNoReturn,  "FlashOnPictogram" },
            { ExifFlashMode.FlashExtinguish, "FlashOnPictogram" },
            { ExifFlashMode.FlashNoFlash,    "FlashOffPictogram" },
            { ExifFlashMode.FlashRedEye, "FlashOnPictogram" },
            { ExifFlashMode.FlashFireLight, "FlashOnPictogram" },
            { ExifFlashMode.FlashFireExtinguish, "FlashOnPictogram" },
            { ExifFlashMode.FlashOffDefault, "FlashOffPictogram" },
            { ExifFlashMode.FlashOffRedEyeReductionMode,  "FlashOffPictogram" },
            { ExifFlashMode.FlashAuto, "FlashAutoPictogram" },
            { ExifFlashMode.FlashRedEye2, "FlashAutoPictogram" },
            { ExifFlashMode.FlashFireLight2, "FlashAutoPictogram" },
            { ExifFlashMode.FlashFireExtinguish2, "FlashAutoPictogram" },
            { ExifFlashMode.FlashOffNoFlash, "FlashOffPictogram" },
            { ExifFlashMode.FlashRedEye3, "FlashOffPictogram" },
            { ExifFlashMode.FlashOnCompulsoryMode, "FlashOnPictogram" },
            { ExifFlashMode.FlashReturn, "FlashOnPictogram" },
            { ExifFlashMode.FlashFireLight3, "FlashOnPictogram" },
            { ExifFlashMode.FlashFireExtinguish3, "FlashOnPictogram" },
            { ExifFlashMode.FlashRedEye4, "FlashOnPictogram" },
            { ExifFlashMode.FlashRedEye5, "FlashOnPictogram" },
            { ExifFlashMode.FlashOffCompulsoryMode, "FlashOffPictogram" },
            { ExifFlashMode.FlashAutoMode, "FlashAutoPictogram" },
            { ExifFlashMode.FlashAutoAvailable, "FlashAutoPictogram" },
            { ExifFlashMode.FlashRegretEventLight, "FlashAutoPictogram" },
            { ExifFlashMode.FlashRedEye6, "FlashAutoPictogram" }
        };

    /// <summary>
    /// Every instance shares this one static table, so it must never be changed at runtime.
    /// </summary>
    public FlashModeToTemplateConverter() : base(FlashModeTemplateDictionary)
    {
    }
  }
}
