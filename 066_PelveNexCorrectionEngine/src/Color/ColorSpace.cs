/*
 * Exposes shared sRGB and Adobe RGB color spaces as static IColorSpace properties, each returning
 * the current value of its static field rather than creating a new instance.
 */
using SystemColor = System.Drawing.Color;
using PelveNex.CorrectionEngine.Interfaces.Color;

namespace PelveNex.CorrectionEngine.Color
{
    public partial class ColorSpace : PelveNex.CorrectionEngine.Base.NativeResourceBase, IColorSpace
    {
        public static IColorSpace sRGBColorSpace
        {
            get
            {
                return s_sRGBColorSpace;
            }
        }

        public static IColorSpace AdobeRGBColorSpace
        {
            get
            {
                return s_AdobeRGBColorSpace;
            }
        }
    }
}
