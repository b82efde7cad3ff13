/*
 * Builds a hash from an ellipse's center coordinates, angle and both radii by hashing an anonymous
 * object, so ellipses with equal values hash equally.
 */
namespace PelveNex.UI.Extensions
{
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;

    public static class NormalizedEllipseExtension
    {
        public static int ComputeHashCode(this INormalizedEllipse normalizedEllipse)
        {
            return new
            {
                normalizedEllipse.Center.X,
                normalizedEllipse.Center.Y,
                normalizedEllipse.Angle,
                normalizedEllipse.RadiusA,
                normalizedEllipse.RadiusB
            }.GetHashCode();
        }
    }
}
