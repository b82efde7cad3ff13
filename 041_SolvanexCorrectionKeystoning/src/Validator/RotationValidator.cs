/*
 * Adjusts keystoning correction parameters to match the rotation stored in an image's EXIF
 * metadata. ValidateSettings runs only when the data object is an IDopItem. It converts the UpDown
 * and LeftRight pair together, and only when both have values, because a quarter turn moves each
 * value onto the other axis. HVRatio is converted separately. Each converter looks up the rotation
 * and returns its inputs unchanged when the item has no source, no metadata or no recorded
 * rotation, and also for any rotation other than 90, 180 or 270 degrees.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Keystoning.Validator
{
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared),]
    public class RotationValidator : ICorrectionSettingsValidator, ISharedModule, IModuleBase, IExtension
    {
        public ValidatorCompatibility Compatibility
        {
            get
            {
                return ValidatorCompatibility.All;
            }
        }

        /// <summary>
        /// Converted values are written straight back into the same parameter objects, so the
        /// caller sees the adjusted settings in correctionsParameters after this returns. Any other
        /// kind of data leaves the parameters untouched.
        /// </summary>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, Object data)
        {
            IDopItem dopItem = data as IDopItem;
            if (dopItem != null)
            {
                var upDownParameter = correctionsParameters.GetCorrectionParameter<IKeystoningCorrection>(c => c.UpDown);
                var leftRightParameter = correctionsParameters.GetCorrectionParameter<IKeystoningCorrection>(c => c.LeftRight);
                if (upDownParameter.HasValue && leftRightParameter.HasValue)
                {
                    var rUd = (Int32)upDownParameter.GetValue();
                    var rLr = (Int32)leftRightParameter.GetValue();
                    var upDownLeftRight = ConvertRotatedToUpDownLeftRight(dopItem, rUd, rLr);
                    upDownParameter.SetValue(upDownLeftRight.Item1, true);
                    leftRightParameter.SetValue(upDownLeftRight.Item2, true);
                }

                var hvRatioParameter = correctionsParameters.GetCorrectionParameter<IKeystoningCorrection>(c => c.HVRatio);
                if (hvRatioParameter.HasValue)
                {
                    var ratio = (Int32)hvRatioParameter.GetValue();
                    var hvRatio = ConvertRotatedToHvRatio(dopItem, ratio);
                    hvRatioParameter.SetValue(hvRatio, true);
                }
            }
        }

        /// <summary>
        /// Builds the new (UpDown, LeftRight) pair from the EXIF rotation. For example, with rUd =
        /// 10 and rLr = -5: Clockwise90 gives (-5, -10), Clockwise180 gives (-10, 5), and
        /// Clockwise270 gives (5, 10).
        /// </summary>
        private static Tuple<int, int> ConvertRotatedToUpDownLeftRight(IDopItem dopItem, int rUd, int rLr)
        {
            if (dopItem != null
                && dopItem.Source != null
                && dopItem.HasMetadata)
            {
                // The direct casts require Source to implement IDopMetadataHolder; if it doesn't,
                // they throw instead of falling through to the unchanged result.
                if (((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.HasValue)
                {
                    var rot = ExifHelper.GetRotationFromExif(((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.Value);
                    {
                        switch (rot)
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
            return new Tuple<int, int>(rUd, rLr);
        }

        /// <summary>
        /// Flips the sign of the ratio only for 90 and 270 degree rotations, so a ratio of 20
        /// becomes -20. A 180 degree turn or no rotation data leaves it as it is.
        /// </summary>
        private static Int32 ConvertRotatedToHvRatio(IDopItem dopItem, Int32 ratio)
        {
            if (dopItem != null
                && dopItem.Source != null
                && dopItem.HasMetadata)
            {
                if (((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.HasValue)
                {
                    var rot = ExifHelper.GetRotationFromExif(((IDopMetadataHolder)dopItem.Source).Metadata.Rotation.Value);
                    switch (rot)
                    {
                        case ImageRotation.Clockwise90:
                        case ImageRotation.Clockwise270:
                            return ratio * -1;
                    }
                }
            }
            return ratio;
        }
    }
}
