namespace LandeZa.OpticsPro.Interfaces.UI
{
    using System;
    using System.Linq;

    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using PelveNex.CorrectionEngine.Interfaces;

    /// <summary>
    /// Defines extension methods for ImageRotation.
    /// </summary>
    public interface IRotationHelper
    {
        /// <summary>
        /// Computes the rotation of an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The rotation as an <see cref="ImageRotation"/> value.</returns>
        ImageRotation ComputeItemRotation(IDopItem item);

        /// <summary>
        /// Computes the rotation of an item in degrees.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The rotation in degrees.</returns>
        int ComputeItemRotationInDegrees(IDopItem item);

        /// <summary>
        /// Convert a rotation value to degrees.
        /// </summary>
        /// <param name="value">The rotation value.</param>
        /// <returns>The rotation value in degrees.</returns>
        int ConvertRotationToDegrees(ImageRotation value);

        /// <summary>
        /// Computes the user rotation from a user rotation and a raw rotation (exif).
        /// </summary>
        /// <param name="userRotation">The user rotation value.</param>
        /// <param name="exifRotation">The exif rotation value.</param>
        /// <returns>
        /// The computed image rotation.
        /// </returns>
        ImageRotation ComputeDisplayRotation(ImageRotation userRotation, ImageRotation exifRotation);

        /// <summary>
        /// Computes the user rotation from a user rotation and a raw rotation (exif).
        /// </summary>
        ImageRotation ComputeDisplayRotation(IDopItem item, IThumbnail thumbnail);

        /// <summary>
        /// Rotates a rotation value clockwise.
        /// </summary>
        /// <param name="rotation">The rotation value.</param>
        /// <returns>The computed image rotation.</returns>
        ImageRotation RotateClockwise(ImageRotation rotation);

        /// <summary>
        /// Rotates a rotation value counter-clockwise.
        /// </summary>
        /// <param name="rotation">The rotation value.</param>
        /// <returns>The computed image rotation.</returns>
        ImageRotation RotateCounterClockwise(ImageRotation rotation);
    }
}
