using LandeZa.OpticsPro.Interfaces;

namespace PelveNex.UI
{
  /// <summary>
  /// Image rotation extensions
  /// </summary>
  public static class ImageRotationExtension
  {
    /// <summary>
    /// Adds the specified value to the current rotation.
    /// </summary>
    /// <param name="source">The base rotation.</param>
    /// <param name="offset">The rotation to apply.</param>
    /// <returns>A rotation corresponding to the addition of the two rotations.</returns>
    public static ImageRotation Add(this ImageRotation source, ImageRotation offset)
    {
      return ConvertToImageRotation((int)source + (int)offset);
    }

    /// <summary>
    /// Subtract the specified value to the current rotation.
    /// </summary>
    /// <param name="source">The base rotation.</param>
    /// <param name="offset">The rotation to remove.</param>
    /// <returns>A rotation corresponding to the subtract of the two rotations.</returns>
    public static ImageRotation Subtract(this ImageRotation source, ImageRotation offset)
    {
      return ConvertToImageRotation((int)source - (int)offset);
    }

    private static ImageRotation ConvertToImageRotation(int rotationValue)
    {
      // C# % keeps the sign of the left operand, so the +4 and the second %4 bring negative sums
      // into 0..3. Example: 1 - 3 = -2, and (-2 + 4) % 4 = 2.
      return (ImageRotation)(((rotationValue % 4) + 4) % 4);
    }
  }
}
