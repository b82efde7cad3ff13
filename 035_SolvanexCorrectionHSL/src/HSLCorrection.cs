/*
 * Holds one full set of hue, saturation and luminance values: a master triple, one triple for each
 * of six color ranges, and an Active flag. All of them are plain read-write properties with no
 * checks or change notification. The view models reach them through IHSLCorrection property
 * expressions, and each property name's prefix ties it to a channel.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;


namespace Solvanex.Correction.HSL
{
    /// <summary>
    /// A MEF container that composes this part gives every importer the same single instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class HSLCorrection : IHSLCorrection, ICorrectionDescriptor<IHSLCorrection>
    {
        public bool Active { get; set; }

        public float MasterHue { get; set; }

        public float MasterSaturation { get; set; }

        public float MasterLuminance { get; set; }

        public float RedHue { get; set; }

        public float RedSaturation { get; set; }

        public float RedLuminance { get; set; }

        public float YellowHue { get; set; }

        public float YellowSaturation { get; set; }

        public float YellowLuminance { get; set; }

        public float GreenHue { get; set; }

        public float GreenSaturation { get; set; }

        public float GreenLuminance { get; set; }

        public float CyanHue { get; set; }

        public float CyanSaturation { get; set; }

        public float CyanLuminance { get; set; }

        public float BlueHue { get; set; }

        public float BlueSaturation { get; set; }

        public float BlueLuminance { get; set; }

        public float MagentaHue { get; set; }

        public float MagentaSaturation { get; set; }

        public float MagentaLuminance { get; set; }
    }
}
