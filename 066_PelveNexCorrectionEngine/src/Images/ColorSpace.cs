/*
 * Adds two process-wide colour space instances to the native wrapper, exposed through IColorSpace;
 * each property returns its private static field as it currently stands.
 */
namespace PelveNex.CorrectionEngine.Images
{
    using PelveNex.CorrectionEngine.Base;
    using PelveNex.Interfaces;

    public class ColorSpace : ColorSpaceWrapper, IColorSpace
    {
        private static ColorSpace s_sRGBColorSpace = null;

        public static IColorSpace sRGBColorSpace
        {
            get { return s_sRGBColorSpace; }
        }

        private static ColorSpace s_AdobeRGBColorSpace = null;

        public static IColorSpace AdobeRGBColorSpace
        {
            get { return s_AdobeRGBColorSpace; }
        }
    }
}
