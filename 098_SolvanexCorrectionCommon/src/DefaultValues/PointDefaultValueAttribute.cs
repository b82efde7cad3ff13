/*
 * Lets a settings property declare a Point default from two constant coordinates, because
 * attribute arguments cannot be Point values.
 */
using System.Windows;

using PelveNex.CorrectionEngine.Settings.Attributes;

namespace Solvanex.Correction.Common.DefaultValues
{
    public class PointDefaultValueAttribute : AppKitDefaultValueAttribute
    {
        public PointDefaultValueAttribute(double x, double y) : base(new Point(x, y))
        {
        }
    }
}
