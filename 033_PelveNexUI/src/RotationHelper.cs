using System;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Interfaces.UI;

namespace PelveNex.UI
{
  /// <summary>
  /// Rotation helper
  /// </summary>
  public class RotationHelper : IRotationHelper
  {
    /// <summary>
    /// Orientation codes read from metadata. GetMetadataRotation maps 6 to ROTATION_270 and 8 to
    /// ROTATION_90.
    /// </summary>
    private const int Exif90CCW = 6;
    private const int Exif90CW = 8;
    private const int Exif180 = 3;
    private const int Exif0 = 1;

    /// <summary>
    /// Built on the first read of Instance. Lazy's default mode keeps this to one instance even
    /// when several threads read it first at once.
    /// </summary>
    static readonly Lazy<RotationHelper> LazyInstance = new Lazy<RotationHelper>();

    /// <summary>
    /// get an instance of RotationHelper
    /// </summary>
    public static IRotationHelper Instance
    {
      get
      {
        return LazyInstance.Value; 
      }
    }

    #region IRotationHelper

    /// <summary>
    /// Computes the camera to display rotation
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public ImageRotation ComputeItemRotation(IDopItem item) 
    {
      if (item == null || item.Source == null)
      {
        return ImageRotation.Clockwise0;
      }

      // User rotation minus the rotation the metadata already holds, wrapped to four steps.
      // Example: user ROTATION_90 with metadata code 8 gives ROTATION_0. A source that is not an
      // IDopMetadataHolder counts as no rotation.
      return item.Rotation.Subtract(GetMetadataRotation(item.Source as IDopMetadataHolder));
    }

    /// <summary>
    /// Gets the rotation stored in the metadata
    /// </summary>
    /// <returns></returns>
    public ImageRotation GetMetadataRotation(IDopMetadataHolder metadataHolder)
    {
      if (metadataHolder == null || metadataHolder.Metadata == null)
      {
        return ImageRotation.Clockwise0;
      }

      // A missing orientation is treated as code 1. Any code not listed below also gives
      // ROTATION_0.
      switch (metadataHolder.Metadata.Rotation ?? Exif0)
      {
        case Exif0:
          return ImageRotation.Clockwise0;
        case Exif90CW:
          return ImageRotation.Clockwise90;
        case Exif180:
          return ImageRotation.Clockwise180;
        case Exif90CCW:
          return ImageRotation.Clockwise270;
        default:
          return ImageRotation.Clockwise0;
      }
    }

    /// <summary>
    /// Computes the camera to display rotation in degree
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public int ComputeItemRotationInDegrees(IDopItem item)
    {
      return ConvertRotationToDegrees(ComputeItemRotation(item));
    }

    /// <summary>
    /// Computes the camera to display rotation in radian
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public double ComputeItemRotationInRadians(IDopItem item)
    {
      return DegToRad(ComputeItemRotationInDegrees(item));
    }

    /// <summary>
    /// Convert this rotation value to degrees
    /// </summary>
    /// <returns></returns>
    public int ConvertRotationToDegrees(int value)
    {
      // Treats value as a count of quarter turns, with no wrapping. Example: 3 gives 270, and 5
      // gives 450.
      return value * 90;
    }

    /// <summary>
    /// Convert ImageRotation value comes from our Engine to degrees
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int ConvertRotationToDegrees (ImageRotation value)
    {
      return ConvertRotationToDegrees((int) value);
    }

    /// <summary>
    /// Convert this rotation value to radians
    /// </summary>
    /// <returns></returns>
    public double ConvertRotationToRadians(int value)
    {
      return DegToRad(ConvertRotationToDegrees(value));
    }

    /// <summary>
    /// Computes the preview to display rotation
    /// </summary>
    /// <param name="item"></param>
    /// <param name="thumbnail"></param>
    /// <returns></returns>
    public ImageRotation ComputeDisplayRotation(IDopItem item, IThumbnail thumbnail)
    {
      // Throws if item or thumbnail is null, unlike ComputeItemRotation.
      return ComputeDisplayRotation(item.Rotation, thumbnail.Rotation);
    }

    /// <summary>
    /// Computes the preview to display rotation
    /// </summary>
    /// <param name="userRotation"></param>
    /// <param name="previewRotation"></param>
    /// <returns></returns>
    public ImageRotation ComputeDisplayRotation(ImageRotation userRotation, ImageRotation previewRotation)
    {
      return userRotation.Subtract(previewRotation);
    }

    /// <summary>
    /// Returns an image rotation that corresponds to a 90° counter rotation of the specified value.
    /// </summary>
    /// <param name="rotation">The base object.</param>
    /// <returns>A counter clock wise rotation..</returns>
    public ImageRotation RotateCounterClockwise(ImageRotation rotation)
    {
      // Three clockwise quarter turns, taken modulo four, equal one counter-clockwise quarter
      // turn.
      return rotation.Add(ImageRotation.Clockwise270);
    }

    /// <summary>
    /// Returns an image rotation that corresponds to a 90° clock wise rotation of the specified value.
    /// </summary>
    /// <param name="rotation">The base object.</param>
    /// <returns>A clock wise rotation.</returns>
    public ImageRotation RotateClockwise(ImageRotation rotation)
    {
      return rotation.Add(ImageRotation.Clockwise90);
    }

    #endregion

    private double DegToRad(double angle)
    {
      // Example: 90 degrees gives PI / 2.
      return Math.PI * angle / 180.0;
    }

    private double DegToRad(int angle)
    {
      return DegToRad((double)angle);
    }
  }
}
