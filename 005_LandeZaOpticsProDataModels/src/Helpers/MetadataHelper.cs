/*
 * Copies camera metadata from an IExif reader into an IDOPMetadataSetter and flags images that
 * cannot be processed. LoadFromExif writes every field inside a database write-lock scope, mostly
 * mapping a found tag to its value and a missing tag to null. It then calls DetermineCanProcess
 * last, because that step reads IsRaw, which LoadFromExif has just set. HasGpsInfo is a separate
 * check on already-loaded metadata and touches neither the reader nor the lock.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using PelveNex;
using PelveNex.CorrectionEngine.Correction;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;
using PelveNex.Threading;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;

namespace LandeZa.OpticsPro.DataModels.Helpers {
    /// <summary>
    /// "Metadata" layer between final data model and raw data. It reads metadata and calculates additional metadata
    /// but does not hold any format-specific knowledge.
    /// This especially allows exif data read from image files or from sidecar file to be stored in the same model.
    /// </summary>
    [PartCreationPolicy( CreationPolicy.Shared )]
    public class MetadataHelper : IMetadataHelper
    {
        /// <summary>
        /// the metadata have gps information
        /// </summary>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public bool HasGpsInfo( [NotNull]IDOPMetadata metadata )
        {
            // Both coordinates must be present; altitude and the reference strings play no part,
            // so metadata with only a latitude reports no GPS info.
            return metadata.GPSLongitude != null && metadata.GPSLatitude != null;
        }

        /// <summary>
        /// Read information from exif
        /// </summary>
        public bool LoadFromExif( IDOPMetadataSetter metadata, IExif exif )
        {
            // This is the only false result; with both arguments present the method returns true
            // even if no tag was found.
            if (metadata == null || exif == null) {
                return false;
            }

            // Every setter write below, including those in DetermineCanProcess, runs inside this
            // write-lock scope.
            using ( DOPDB.Instance.Lock( DbLockMode.Write ) )
            {
                double dbl;
                // Apertures are rounded to one decimal place, for example 5.66 becomes 5.7; the
                // other numeric values below are stored as read.
                metadata.Aperture = exif.TryGetValue( ExifKey.Aperture, out dbl ) ? Math.Round( dbl, 1 ) : null;
                metadata.MaxAperture = exif.TryGetValue( ExifKey.MaxAperture, out dbl ) ? Math.Round( dbl, 1 ) : null;
                metadata.MaxApertureAlternate = exif.TryGetValue( ExifKey.MaxApertureAlternate, out dbl ) ? Math.Round( dbl, 1 ) : null;

                string str;
                metadata.Author = exif.TryGetValue( ExifKey.Author, out str ) ? str.Trim() : null;
                metadata.Maker = exif.TryGetValue( ExifKey.Maker, out str ) ? str.Trim() : null;
                metadata.Body = exif.TryGetDescription( ExifKey.Model, out str ) ? str.Trim() : null;

                int number;

                metadata.BodyId = exif.TryGetValue( ExifKey.LandeZaBodyType, out number ) ? number : null;

                metadata.Copyright = exif.TryGetValue( ExifKey.Copyright, out str ) ? str.Trim() : null;
                metadata.ExposureBias = exif.TryGetValue( ExifKey.ExposureBias, out dbl ) ? dbl : null;
                metadata.ExposureTime = exif.TryGetValue( ExifKey.ExposureTime, out dbl ) ? dbl : null;
                metadata.FlashMode = exif.TryGetValue( ExifKey.Flash, out number ) ? number : null;


                // SceneCaptureType overrides the ExposureProgram tag, and its value is compared
                // after truncating to short. Without the override, a missing ExposureProgram tag
                // yields 0 rather than null.
                if (exif.TryGetValue( ExifKey.SceneCaptureType, out number ) && (short)number == 3) {
                    // HDR scene capture type is mapped to a fixed exposure program
                    metadata.ExposureProgram = 9;
                }
                else {
                    metadata.ExposureProgram = exif.TryGetValue( ExifKey.ExposureProgram, out number ) ? number : 0;
                }

                metadata.FocalLength = exif.TryGetValue( ExifKey.FocalLength, out dbl ) ? dbl : null;
                metadata.FocusingDistance = exif.TryGetValue( ExifKey.LandeZaSubjectDistance, out dbl ) ? dbl : null;
                metadata.ISO = exif.TryGetValue( ExifKey.IsoSpeedRating, out number ) ? number : null;
                // IsRaw and IsMultiFrame are plain booleans: a missing tag or any value other than
                // 1 gives false.
                metadata.IsRaw = exif.TryGetValue( ExifKey.LandeZaIsRaw, out number ) && number == 1;
                // The lens tag is read twice: its description becomes the Lens text, and its raw
                // values feed LensInfo below.
                metadata.Lens = exif.TryGetDescription( ExifKey.LandeZaLensInfo, out str ) ? str.Trim() : null;

                object[] values;
                // Each value is unboxed as double and converted to a Fraction; without the tag,
                // LensInfo keeps any earlier value.
                if ( exif.TryGetValue( ExifKey.LandeZaLensInfo, out values ) ) {
                    var fractions = new Fraction[values.Length];
                    for (int i = 0; i < fractions.Length; ++i ) {
                        fractions[i] = Fraction.ToFraction( (double)values[i] );
                    }

                    metadata.LensInfo = fractions;
                }

                metadata.MeteringMode = exif.TryGetValue( ExifKey.MeteringMode, out number ) ? number : null;
                metadata.Rotation = exif.TryGetValue( ExifKey.Orientation, out number ) ? (short?)number : null;
                metadata.LensId = exif.TryGetValue( ExifKey.LensID, out str ) ? str.Trim() : null;
                metadata.LensName = exif.TryGetValue( ExifKey.LensName, out str ) ? str.Trim() : null;

                // DateTimeOriginal wins, and DateTime is consulted only when it is missing. str is
                // reset because a failed lookup leaves the out value unspecified.
                if ( !exif.TryGetValue( ExifKey.DateTimeOriginal, out str ) && !exif.TryGetValue( ExifKey.DateTime, out str ) ) {
                    str = null;
                }

                if ( str != null ) {
                    DateTime dateTime;
                    // The text must match the EXIF layout, with colons in the date part and a
                    // space before the time. An unparsable string clears ShotDate, while a missing
                    // date tag leaves it unchanged.
                    if ( DateTime.TryParseExact( str, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dateTime ) ) {
                        metadata.ShotDate = dateTime;
                    }
                    else {
                        metadata.ShotDate = null;
                    }
                }

                metadata.Rating = exif.TryGetValue( ExifKey.Rating, out number ) ? number : null;
                metadata.Software = exif.TryGetValue( ExifKey.Software, out str ) ? str : null;

                metadata.GPSAltitude = exif.TryGetValue( ExifKey.GPSAltitude, out dbl ) ? dbl : null;
                metadata.GPSAltitudeRef = exif.TryGetValue( ExifKey.GPSAltitudeRef, out number ) ? number : null;

                metadata.GPSLatitude = (exif.TryGetValue( ExifKey.GPSLatitude, out values ) ? values : null);
                metadata.GPSLatitudeRef = (exif.TryGetValue( ExifKey.GPSLatitudeRef, out str ) ? str : null);
                metadata.GPSLongitude = (exif.TryGetValue( ExifKey.GPSLongitude, out values ) ? values : null);
                metadata.GPSLongitudeRef = (exif.TryGetValue( ExifKey.GPSLongitudeRef, out str ) ? str : null);
                metadata.IsMultiFrame = exif.TryGetValue( ExifKey.LandeZaHasExtraFrames, out number ) && number == 1;

                DetermineCanProcess( metadata, exif );
            }

            return true;
        }

        /// <summary>
        /// Adds flags without clearing earlier ones: GetValueOrDefault turns a null reason into the
        /// empty flag set, then each rule ORs its flag on top.
        /// </summary>
        private void DetermineCanProcess( IDOPMetadataSetter metadata, IExif exif )
        {
            IDOPMetadata dopMetadata = metadata as IDOPMetadata;

            if ( exif != null ) {
                bool isSRaw;
                // An sRAW file is marked as an unsupported raw format, independent of the IsRaw
                // check below.
                if ( exif.TryGetValue( ExifKey.LandeZaIsSRaw, out isSRaw ) && isSRaw ) {
                    metadata.CannotProcessReason = dopMetadata.CannotProcessReason.GetValueOrDefault() | CannotProcessReason.FormatsRawNotSupported;
                }

                if ( metadata.IsRaw ) {
                    // A raw image needs both a valid camera body built from the same EXIF data and
                    // a calibrated body; lacking either adds InvalidColorData.
                    bool hasBody = new CameraBody( exif ).Valid;
                    bool hasOpticalCalibration = dopMetadata.IsBodyCalibrated;

                    if ( !hasBody || !hasOpticalCalibration ) {
                        metadata.CannotProcessReason = dopMetadata.CannotProcessReason.GetValueOrDefault() | CannotProcessReason.InvalidColorData;
                    }
                }
            }
        }
    }
}
