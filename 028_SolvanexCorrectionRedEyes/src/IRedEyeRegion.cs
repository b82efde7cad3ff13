using System.Windows;

namespace Solvanex.Correction.RedEyes
{
    /// <summary>
    /// What a pupil and a region share: an id (ids starting with "Detected" come from the
    /// detection) and whether the shape was detected.
    /// </summary>
    public interface IRedEyeShape
    {
        string Id { get; }
        bool IsAutoDetected { get; }
    }

    /// <summary>
    /// A red-eye region: the polygon (normalized image points) the correction searches for a red
    /// pupil.
    /// </summary>
    public interface IRedEyeRegion: IRedEyeShape
    {
        Point[] Points { get; }
    }
}
