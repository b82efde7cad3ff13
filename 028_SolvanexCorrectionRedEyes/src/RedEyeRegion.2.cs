/*
 * Defines shared red-eye shape identity and a region shape given by points. The concrete region is
 * built from an id and points. It is always marked as not auto-detected.
 */
using System.Windows;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;

namespace Solvanex.Correction.RedEyes
{
    public interface IRedEyeShape
    {
        string Id { get; }
        bool IsAutoDetected { get; }
    }

    public interface IRedEyeRegion: IRedEyeShape
    {
        Point[] Points { get; }
    }

    [NotifyPropertyChanged]
    public class RedEyeRegion : IRedEyeRegion
    {
        #region Properties

        public string Id { get; }

        public Point[] Points { get; }

        public bool IsAutoDetected { get; }

        #endregion

        #region Constructors

        public RedEyeRegion([Required] string id, [NotNull] Point[] points)
        {
            Id = id;
            Points = points;
            // Regions built here are always manual; auto-detected regions need another
            // IRedEyeRegion implementation.
            IsAutoDetected = false;
        }

        #endregion
    }
}
