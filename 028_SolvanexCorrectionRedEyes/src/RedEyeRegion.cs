/*
 * Holds a red-eye region as an id and its points. IsAutoDetected is true only when the id starts
 * with "Detected", so a region given a GUID id counts as manual.
 */
namespace Solvanex.Correction.RedEyes
{
    using System.Windows;

    using PostSharp.Patterns.Contracts;

    public class RedEyeRegion : IRedEyeRegion
    {
        public RedEyeRegion([Required] string id, [NotNull] Point[] points)
        {
            this.Id = id;
            this.IsAutoDetected = this.Id.StartsWith("Detected");
            this.Points = points;
        }

        public string Id { get; }

        public bool IsAutoDetected { get; }

        public Point[] Points { get; }
    }
}
