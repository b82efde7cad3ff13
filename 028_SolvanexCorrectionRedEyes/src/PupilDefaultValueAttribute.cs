/*
 * Supplies an empty IPupil list as the default value for the settings this attribute marks.
 */
using System.Collections.Generic;

namespace Solvanex.Correction.RedEyes
{
    using PelveNex.CorrectionEngine.Settings.Attributes;

    public class PupilDefaultValueAttribute : AppKitDefaultValueAttribute
    {
        public PupilDefaultValueAttribute() : base(new List<IPupil>())
        {
            
        }
    }
}
