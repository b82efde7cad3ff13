/*
 * Declares an empty List<Point[]> default for region settings properties, the same shape that
 * RegionConverter produces.
 */
#region Using directives
using System.Collections.Generic;
using System.Windows;

using PelveNex.CorrectionEngine.Settings.Attributes;
#endregion

namespace Solvanex.Correction.Common.DefaultValues
{
    public class RegionDefaultValueAttribute : AppKitDefaultValueAttribute
    {
        public RegionDefaultValueAttribute() : base(new List<Point[]>())
        {
        }
    }
}
