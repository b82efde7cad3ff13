/*
 * Attribute that takes no arguments and passes Color.Transparent to its base default-value
 * attribute.
 */
using PelveNex;
using PelveNex.CorrectionEngine.Settings.Attributes;

namespace Solvanex.Correction.WhiteBalance
{
    public class AppKitColorDefaultValueAttribute : AppKitDefaultValueAttribute
    {
        public AppKitColorDefaultValueAttribute()
            : base(Color.Transparent)
        {
            // noting to write here
        }
    }
}
