/*
 * Settings validator that re-expresses the perspective sliders in the frame of a rotated source
 * image. It acts only when the data is an IDopItem. If both UpDown and LeftRight are set, they are
 * swapped and negated according to the EXIF rotation of the source metadata. If HVRatio is set,
 * its sign is flipped for quarter turns. A missing source, missing metadata or missing rotation
 * leaves the values unchanged, although they are still written back.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Interfaces;

namespace Solvanex.Correction.Perspective.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RotationValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get
            {
                return ValidatorCompatibility.All;
            }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // Any other kind of data, including null, passes through untouched.
            var dopItem = data as IDopItem;
            if (dopItem != null)
            {
                var upDownCorrectionParameter = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(c => c.UpDown);
                var leftRightCorrectionParameter = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(c => c.LeftRight);
                // The pair is converted together, so both parameters need a value, because each
                // output uses the other input.
                if (upDownCorrectionParameter.HasValue && leftRightCorrectionParameter.HasValue)
                {
                    var rUd = (int)upDownCorrectionParameter.GetValue();
                    var rLr = (int)leftRightCorrectionParameter.GetValue();
                    var newUdLr = ConvertRotatedToUpDownLeftRight(dopItem, rUd, rLr);
                    // The converted values are written back even when no rotation applied and they
                    // equal the inputs.
                    upDownCorrectionParameter.SetValue(newUdLr.Item1, true);
                    leftRightCorrectionParameter.SetValue(newUdLr.Item2, true);
                }

                var ratioCorrectionParameter = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(c => c.HVRatio);
                if (ratioCorrectionParameter.HasValue)
                {
                    var ratio = (int)ratioCorrectionParameter.GetValue();
                    var newRatio = ConvertRotatedToHvRatio(dopItem, ratio);
                    ratioCorrectionParameter.SetValue(newRatio, true);
                }
            }
        }

        /// <summary>
        /// Returns the new (UpDown, LeftRight) pair. Example with rUd 10 and rLr -5: Clockwise90
        /// gives (-5, -10), Clockwise180 gives (-10, 5), Clockwise270 gives (5, 10), and any other
        /// rotation keeps (10, -5).
        /// </summary>
        private static Tuple<int, int> ConvertRotatedToUpDownLeftRight(IDopItem dopItem, int rUd, int rLr)
        {
            if (dopItem != null)
            {
                if (dopItem.Source != null)
                {
                    if (dopItem.HasMetadata)
                    {
                        // The EXIF rotation is read through the source's metadata holder. Without
                        // a rotation value the inputs are returned unchanged.
                        if (((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.HasValue)
                        {
                            switch (ExifHelper.GetRotationFromExif(((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.Value))
                            {
                                case ImageRotation.Clockwise90:
                                    return new Tuple<int, int>(rLr, -rUd);
                                case ImageRotation.Clockwise180:
                                    return new Tuple<int, int>(-rUd, -rLr);
                                case ImageRotation.Clockwise270:
                                    return new Tuple<int, int>(-rLr, rUd);
                            }
                        }
                    }
                }
            }

            return new Tuple<int, int>(rUd, rLr);
        }

        /// <summary>
        /// Only quarter turns exchange the horizontal and vertical axes, so Clockwise90 and
        /// Clockwise270 negate the ratio, for example 20 becomes -20, while Clockwise180 and no
        /// rotation keep 20.
        /// </summary>
        private static int ConvertRotatedToHvRatio(IDopItem dopItem, int ratio)
        {
            if (dopItem != null)
            {
                if (dopItem.Source != null)
                {
                    if (dopItem.HasMetadata)
                    {
                        if (((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.HasValue)
                        {
                            var hasInvertedHv = ExifHelper.GetRotationFromExif(((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.Value);
                            if (hasInvertedHv == ImageRotation.Clockwise90 || hasInvertedHv == ImageRotation.Clockwise270)
                            {
                                return ratio * -1;
                            }
                        }
                    }
                }
            }
            return ratio;
        }
    }
}
