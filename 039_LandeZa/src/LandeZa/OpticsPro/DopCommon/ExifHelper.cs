namespace LandeZa.OpticsPro.DopCommon
{
    using LandeZa.OpticsPro.Interfaces;

    /// <summary>
    /// Helper class for exif
    /// </summary>
    public static class ExifHelper
    {
        /// <summary>
        /// Gets the rotation from exif.
        /// </summary>
        /// <param name="exifRotation">The exif rotation.</param>
        /// <returns>The image rotation in LandeZa Optics</returns>
        public static ImageRotation GetRotationFromExif(short exifRotation)
        {
            // Only tags 1, 3, 6 and 8 map to a rotation; mirrored orientations and unknown values
            // fall back to no rotation.
            switch (exifRotation)
            {
                // 1: Rotation0
                case 1:
                    return ImageRotation.Clockwise0;                 
                case 3:
                    // 180
                    return ImageRotation.Clockwise180;
                case 6:
                    // 90
                    return ImageRotation.Clockwise90;
                case 8:
                    // 270
                    return ImageRotation.Clockwise270;

                default:
                    return ImageRotation.Clockwise0;
            }
        }
    }
}
