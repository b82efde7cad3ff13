/*
 * Supplies an empty IRedEyeRegion list as the default value for the settings this attribute marks.
 */
using System.Collections.Generic;

namespace Solvanex.Correction.RedEyes
{
    using PelveNex.CorrectionEngine.Settings.Attributes;

    public class RedEyeRegionDefaultValueAttribute : AppKitDefaultValueAttribute
    {
        public RedEyeRegionDefaultValueAttribute() : base(new List<IRedEyeRegion>())
        {
            
        }
    }
}
