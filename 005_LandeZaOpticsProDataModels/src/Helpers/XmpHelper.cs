/*
 * Reads rating, sidecar modification time and GPS position from the XMP packet carried by an IExif
 * reader and writes them into an IDOPMetadataSetter. LoadFromXmp checks its inputs, builds the XMP
 * view, and calls ReadXmpData inside a database write-lock scope; ReadXmpData takes no lock
 * itself. Parsing of the GPS text is delegated to the injected IExifHelper. The modification time
 * comes from a .xmp file beside the source file.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;

namespace LandeZa.OpticsPro.DataModels.Helpers {
    /// <summary>
    /// MEF class which hides xmp field names for metadata properties.
    /// </summary>
    [PartCreationPolicy( CreationPolicy.Shared )]
    internal class XmpHelper : IXmpHelper
    {
        private readonly IExifHelper exifHelper;

        /// <summary>
        /// Constructor called by MEF
        /// </summary>
        /// <param name="exifHelper"></param>
        [ImportingConstructor]
        public XmpHelper( IExifHelper exifHelper )
        {
            // The helper is needed for every GPS parse, so construction fails at once rather than
            // on first use.
            if ( exifHelper == null ) throw new ArgumentNullException( "exifHelper" );
            this.exifHelper = exifHelper;
        }

        /// <summary>
        /// Read meta data from xmp
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="exif"></param>
        /// <returns></returns>
        public bool LoadFromXmp( IDopFileSource fileSource, IDOPMetadataSetter metadata, IExif exif )
        {
            // Returns false on any null argument or when no XMP view can be built from the reader;
            // otherwise it returns true, even if no property was found.
            if ( fileSource == null || metadata == null || exif == null ) {
                return false;
            }

            var xmp = XmpMetadata.Create( exif );
            if ( xmp == null ) {
                return false;
            }

            using ( DOPDB.Instance.Lock( DbLockMode.Write ) )
            {
                ReadXmpData( fileSource, metadata, xmp );
            }

            return true;
        }

        public DateTime? GetXmpModificationDate( IDopFileSource fileSource )
        {
            if ( fileSource == null ) {
                return null;
            }

            try {
                // The sidecar path swaps the source extension, so photo.nef becomes photo.xmp.
                // Null is returned when that file is absent or any I/O error occurs, and the error
                // is only logged at debug level.
                var fileInfo = new System.IO.FileInfo( System.IO.Path.ChangeExtension( fileSource.FullPath, "xmp" ) );
                if ( fileInfo.Exists ) {
                    return fileInfo.LastWriteTimeUtc;
                }
            }
            catch ( Exception ex ) {
                DataModelsLogExtension.DataModels( Log.Helper ).Debug( ex, "Could not read xmp sidecar modification date" );
            }

            return null;
        }

        internal void ReadXmpData(
            IDopFileSource fileSource,
            IDOPMetadataSetter metadata,
            IXmpMetadata xmp )
        {
            metadata.XmpRating = ReadRating( xmp );
            metadata.XmpModificationDate = GetXmpModificationDate( fileSource );

            string gpsLatitudeStr = GetString( xmp, "http://ns.adobe.com/exif/1.0/", "GPSLatitude" );
            string gpsLongitudeStr = GetString( xmp, "http://ns.adobe.com/exif/1.0/", "GPSLongitude" );

            object[] gpsLatitude;
            string gpsLatitudeRef;

            object[] gpsLongitude;
            string gpsLongitudeRef;

            // GPS fields are written only when both coordinates parse, and altitude is tried only
            // then; otherwise the existing GPS values stay as they were.
            if ( exifHelper.TryParseDegreesDecimalMinutes( gpsLatitudeStr, out gpsLatitude, out gpsLatitudeRef ) &&
                 exifHelper.TryParseDegreesDecimalMinutes( gpsLongitudeStr, out gpsLongitude, out gpsLongitudeRef ) ) {
                metadata.GPSLatitude = gpsLatitude;
                metadata.GPSLatitudeRef = gpsLatitudeRef;
                metadata.GPSLongitude = gpsLongitude;
                metadata.GPSLongitudeRef = gpsLongitudeRef;

                string gpsAltitudeStr = GetString( xmp, "http://ns.adobe.com/exif/1.0/", "GPSAltitude" );
                double metres;
                int gpsAltitude;

                // TryParseRationalAltitude yields both the metre value and the altitude reference
                // in one call.
                if ( exifHelper.TryParseRationalAltitude( gpsAltitudeStr, out metres, out gpsAltitude ) ) {
                    metadata.GPSAltitude = metres;
                    metadata.GPSAltitudeRef = gpsAltitude;
                }
            }
        }

        private int? ReadRating( IXmpMetadata xmp )
        {
            // Negative ratings map to null; others are clamped to 0..5, so 7 becomes 5 and 3 stays
            // 3.
            int? rating = TryGetInt( xmp, "http://ns.adobe.com/xap/1.0/", "Rating" );

            // -1 is for rejected
            if ( !rating.HasValue || rating.Value < 0 ) {
                return null;
            }

            return MathHelper.Clamp( rating.Value, 0, 5 );
        }

        private int? TryGetInt( IXmpMetadata xmp, string schemaNS, string propertyName )
        {
            object value;
            int intValue;
            // The value is parsed from its ToString text, so a boxed 4 and the string "4" both
            // give 4, while "4.0" gives null.
            if ( !xmp.TryGetProperty( schemaNS, propertyName, out value ) || value == null || !Int32.TryParse( value.ToString(), out intValue ) ) {
                return null;
            }

            return intValue;
        }

        private string GetString( IXmpMetadata xmp, string schemaNS, string propertyName )
        {
            object value;
            // Missing and null properties both yield null.
            if ( !xmp.TryGetProperty( schemaNS, propertyName, out value ) || value == null ) {
                return null;
            }

            return value.ToString();
        }
    }
}
