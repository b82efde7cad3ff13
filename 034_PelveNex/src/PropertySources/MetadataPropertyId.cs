// using LandeZaFramework.ViewModel; (no part defines it and nothing here uses it)
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace PelveNex.PropertySources
{
    /// <summary>
    /// Static helpers that map ExifPaths (1 to 5 colon-separated numbers, e.g. "0:274") to
    /// 32-hex-digit GUIDs and back. Also provides named PropertyId getters for known tags.
    /// </summary>
    public class MetadataPropertyId
    {
        #region Constant (well, not really)
        /// <summary> Default rotation correction to apply to metadata. </summary>
        public static short DefaultCorrectionRotation = 3;
        #endregion

        #region Validation utilities
        /// <summary>
        /// Validates that the provided string seems like a valid ExifPath.
        /// </summary>
        /// <param name="sid">ExifPath to validate.</param>
        /// <returns>True if ExifPath is valid; otherwize False.</returns>
        public static bool ExifPathValidation(string sid)
        {
            if (null == sid)
            {
                return false;
            }

            // Regex explanation: a list of 1 to 5 elements with each of them being greater or equals to 0 and separated by ':'
            // NOTE: We could even exactly restrict pattern to the one used, which goes from 0 to 61835, but let's keep it flexible...
            Regex regexPattern = new Regex("^([0-9]+)(:[0-9]+){0,4}$");

            // Leading zeros and any number of digits are allowed. The UInt16 range is only
            // enforced in ExifPathToUint16Array. "0:34665:33434" matches, while "0:" and
            // "1:2:3:4:5:6" do not.
            return regexPattern.IsMatch(sid);
        }

        /// <summary>
        /// Validates that the provided string seems like a valid GUID.
        /// </summary>
        /// <param name="guid">GUID to validate.</param>
        /// <returns>True if GUID string is valid; otherwize False.</returns>
        public static bool GuidValidation(string guid)
        {
            if (null == guid)
            {
                return false;
            }

            // Regex explanation: a specific prefix immediately followed by a list from 1 to 5 elements being exactly 4 Hex chars
            // It also checks that the prefix is immediately followed by the valid number of defined elements.
            Regex regexPattern = new Regex("^0D801AB5E8F[1-5][0-9A-F]{20}$");

            // The digit after the prefix is the element count, 1 to 5. The 20 hex digits always
            // hold five 4-digit slots, with the unused ones zero. Input must be upper case without
            // dashes, as GuidToExifPath produces.
            return regexPattern.IsMatch(guid);
        }
        #endregion

        #region Conversion utilities
        /// <summary>
        /// Converts an ExifPath into an array of unsigned Int.
        /// </summary>
        /// <param name="sid">ExifPath.</param>
        /// <returns>List of converted elements.</returns>
        public static UInt16[] ExifPathToUint16Array(string sid)
        {
            // Begin by checking that the string is a valid ExifPath
            if (!ExifPathValidation(sid))
            {
                // A null path also ends here, since validation rejects it.
                throw new ArgumentException("EXIF Path format is not valid.");
            }

            // Split the hierarchy elements and convert them
            string[] asID = sid.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            UInt16[] ausID = new UInt16[asID.Length];
            for (int sc = 0; sc < asID.Length; ++sc)
            {
                try
                {
                    // The regex admits digits only, so overflow is the only possible failure.
                    // "0:65536" ends in ArgumentException.
                    ausID[sc] = Convert.ToUInt16(asID[sc]);
                }
                catch(OverflowException)
                {
                    // The Regex doesn't check that the number is greater than UInt16.MaxValue
                    throw new ArgumentException("EXIF Path component is either too small or too big for a UInt16.");
                }
            }

            return ausID;
        }

        /// <summary>
        /// Converts an array of unsigned int into corresponding ExifPath.
        /// </summary>
        /// <param name="usid">Array to convert.</param>
        /// <returns>ExifPath corresponding to the provided array.</returns>
        public static string Uint16ArrayToExifPath(UInt16[] usid)
        {
            // Assuming all 'ExifPath' hierarchy elements are 3-digit long + separator
            StringBuilder sb = new StringBuilder(6 * usid.Length - 1);

            // First element, no separator
            sb.Append(usid[0]);

            // Next element: we add separator
            for (int sc = 1; sc < usid.Length; ++sc)
            {
                // Values are written in decimal, e.g. {0, 34665, 33434} gives "0:34665:33434". The
                // 6n-1 capacity fits n values of up to five digits (65535) plus n-1 separators,
                // e.g. 17 for three tags.
                sb.Append(":").Append(usid[sc]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts an ExifPath into corresponding GUID.
        /// </summary>
        /// <param name="sid">ExifPath to convert.</param>
        /// <returns>ExifPath converted into a GUID.</returns>
        public static Guid ExifPathToGuid(string sid)
        {
            // Invalid paths throw ArgumentException before any GUID is built.
            return ExifPathToGuid(ExifPathToUint16Array(sid));
        }

        /// <summary>
        /// Converts an array of unsigned int into corresponding GUID.
        /// </summary>
        /// <param name="usTags">Array to convert.</param>
        /// <returns>Array converted into a GUID.</returns>
        public static Guid ExifPathToGuid(UInt16[] usTags)
        {
            // Assuming all 'ExifPath' hierarchy elements are 4 day long
            StringBuilder sbPath = new StringBuilder(32);

            // First add fixed prefix
            sbPath.Append("0D801AB5E8F");
            // The count must be a single digit for the result to be exactly 32 hex digits: 11
            // prefix + 1 count + 5 x 4. More than five tags makes the string too long for the Guid
            // constructor.
            sbPath.Append(usTags.Length);

            // And convert/pad tags
            int iTags ;
            // Example: {0, 274} appends "0000" then "0112", and three "0000" pads follow.
            for (iTags = 0; iTags < usTags.Length; ++iTags)
            {
                // format tag hexa
                sbPath.AppendFormat("{0:X4}", usTags[iTags]);
            }
            // Pad potentially missing ones
            for (; iTags < 5; ++iTags)
            {
                // Padding fills all five slots so the length stays constant whatever the tag
                // count.
                sbPath.Append("0000");
            }

            // Done, returns guid object
            return new Guid(sbPath.ToString());
        }

        /// <summary>
        /// Converts a GUID into corresponding ExifPath.
        /// </summary>
        /// <param name="guid">GUID to convert.</param>
        /// <returns>GUID converted in a format "1:1024".</returns>
        public static string GuidToExifPath(Guid guid)
        {
            // Convert the guid the the PROPERTY_ID format, make sure its valid and remove prefix
            string sGuid = guid.ToString("N").ToUpperInvariant();
            // ToString("N") gives lower-case hex without dashes. Upper-casing is required for the
            // [0-9A-F] pattern to match.
            if (!MetadataPropertyId.GuidValidation(sGuid))
            {
                throw new ArgumentException("GUID does not match ExifPath pattern.");
            }

            // Skip the prefix..
            sGuid = sGuid.Substring(11);

            // Convert count
            int iTagCount = int.Parse(sGuid.Substring(0, 1));

            // After the 11-character prefix, index 0 is the count and tag sc starts at 1 + 4*sc.
            // Slots beyond the count are ignored. Count 2 with "0000" and "0112" gives "0:274".
            StringBuilder sb = new StringBuilder(6 * iTagCount - 1);

            // First element, no separator
            sb.Append(ushort.Parse(sGuid.Substring(1, 4), System.Globalization.NumberStyles.HexNumber));

            // Next element: we add separator
            for (int sc = 1; sc < iTagCount; ++sc)
            {
                sb.Append(":").Append(ushort.Parse(sGuid.Substring(1 + (4 * sc), 4), System.Globalization.NumberStyles.HexNumber));
            }
            return sb.ToString();
        }
        #endregion

        #region PropertyId factory
        /// <summary>
        /// Factory to create a property ID object from the ExifPath.<br/>
        /// </summary>
        /// <param name="exifPath">Path to metadata as in "5:33434".</param>
        /// <returns>Returns a ProperyId object built around the provided ExifPath.</returns>
        public static PropertyId FromExifPath(string exifPath)
        {
            // A new PropertyId is created on every call. The string is passed on without being
            // checked here.
            return new PropertyId(exifPath);
        }

        /// <summary>
        /// Creates a ProperyId object from ExifPath split blocks.
        /// </summary>
        /// <param name="usTags">ExifPath split blocks (from a ODine tag path).</param>
        /// <returns></returns>
        public static PropertyId FromExifPath(params UInt16[] usTags)
        {
            // Needs at least one tag: with none, the capacity 6*0-1 is negative and StringBuilder
            // throws ArgumentOutOfRangeException.
            return new PropertyId(Uint16ArrayToExifPath(usTags));
        }

        /// <summary>
        /// Gets the ExifPad from the PropertyId.
        /// </summary>
        /// <param name="id">Id to get ExifPath from.</param>
        /// <returns></returns>
        public static string ToExifPath(PropertyId id)
        {
            return id.ToString();
        }
        #endregion

        #region Common Properties
        #region EXIF Properties
        /// <summary>
        /// Property: SubFileType.
        /// </summary>
        public static PropertyId SubFileType
        {
            // Every getter below builds a new PropertyId from its path on each call.
            get { return MetadataPropertyId.FromExifPath("0:254"); }
        }

        /// <summary>
        /// Property: ImageWidth, image width.
        /// </summary>
        public static PropertyId ImageWidth
        {
            get { return MetadataPropertyId.FromExifPath("0:256"); }
        }

        /// <summary>
        /// Property: ImageHeight, image height.
        /// </summary>
        public static PropertyId ImageHeight
        {
            get { return MetadataPropertyId.FromExifPath("0:257"); }
        }

        /// <summary>
        /// Property: BitsPerSample, image's bit depth.
        /// </summary>
        public static PropertyId BitsPerSample
        {
            get { return MetadataPropertyId.FromExifPath("0:258"); }
        }

        /// <summary>
        /// Property: Maker, camera's maker (i.e. brand).
        /// </summary>
        public static PropertyId Maker
        {
            get { return MetadataPropertyId.FromExifPath("0:271"); }
        }

        /// <summary>
        /// Property: Model, camera's model (i.e model).
        /// </summary>
        public static PropertyId Model
        {
            get { return MetadataPropertyId.FromExifPath("0:272"); }
        }

        /// <summary>
        /// Property: StripOffsets.
        /// </summary>
        public static PropertyId StripOffsets
        {
            get { return MetadataPropertyId.FromExifPath("0:273"); }
        }

        /// <summary>
        /// Property: Orientation.
        /// </summary>
        public static PropertyId Orientation
        {
            get { return MetadataPropertyId.FromExifPath("0:274"); }
        }

        /// <summary>
        /// Property: StripByteCounts.
        /// </summary>
        public static PropertyId StripByteCounts
        {
            get { return MetadataPropertyId.FromExifPath("0:279"); }
        }

        /// <summary>
        /// Property: XResolution.
        /// </summary>
        public static PropertyId XResolution
        {
            get { return MetadataPropertyId.FromExifPath("0:282"); }
        }

        /// <summary>
        /// Property: YResolution.
        /// </summary>
        public static PropertyId YResolution
        {
            get { return MetadataPropertyId.FromExifPath("0:283"); }
        }

        /// <summary>
        /// Property: ResolutionUnit.
        /// </summary>
        public static PropertyId ResolutionUnit
        {
            get { return MetadataPropertyId.FromExifPath("0:296"); }
        }

        /// <summary>
        /// Property: Software, Name and release of the software used to create the file (i.e the app name and version).
        /// </summary>
        public static PropertyId Software
        {
            get { return MetadataPropertyId.FromExifPath("0:305"); }
        }

        /// <summary>
        /// Property: DateTime.
        /// </summary>
        public static PropertyId DateTime
        {
            get { return MetadataPropertyId.FromExifPath("0:306"); }
        }

        /// <summary>
        /// Property: Author, File's author name (typically the photografer's name).
        /// </summary>
        public static PropertyId Author
        {
            get { return MetadataPropertyId.FromExifPath("0:315"); }
        }

        /// <summary>
        /// Property: XMP.
        /// </summary>
        public static PropertyId XMP
        {
            get { return MetadataPropertyId.FromExifPath("0:700"); }
        }

        /// <summary>
        /// Property: Copyright.
        /// </summary>
        public static PropertyId Copyright
        {
            get { return MetadataPropertyId.FromExifPath("0:33432"); }
        }

        public static PropertyId ExposureTime
        {
            // Three-element paths place the tag under 34665 instead of directly under 0.
            get { return MetadataPropertyId.FromExifPath("0:34665:33434"); }
        }

        public static PropertyId Aperture
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:33437"); }
        }

        public static PropertyId EvBias
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:37380"); }
        }

        public static PropertyId IsoSpeedRating
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:34855"); }
        }

        public static PropertyId FocalLength
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:37386"); }
        }

        public static PropertyId Flash
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:37385"); }
        }

        public static PropertyId MeteringMode
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:37383"); }
        }

        public static PropertyId ExifColorSpace
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:40961"); }
        }

        public static PropertyId ExifImageWidth
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:40962"); }
        }

        public static PropertyId ExifImageHeight
        {
            get { return MetadataPropertyId.FromExifPath("0:34665:40963"); }
        }
        #endregion

        #region LandeZa Private Properties (DK_... or LandeZa_...)
        /// <summary>
        /// Property: Is File RAW
        /// </summary>
        public static PropertyId LandeZa_IsRaw
        {
            // Private tags use two path forms: a single tag under 0, or a tag under first element
            // 9.
            get { return MetadataPropertyId.FromExifPath("0:53248"); }
        }

        /// <summary>
        /// Property: Color Space. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_ColorSpace
        {
            get { return MetadataPropertyId.FromExifPath("9:9"); }
        }

        /// <summary>
        /// Property: Bayer Grid. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_BayerGrid
        {
            get { return MetadataPropertyId.FromExifPath("9:11"); }
        }

        /// <summary>
        /// Property: X Bayer Phase. Type: Array of ushort[2].
        /// </summary>
        public static PropertyId LandeZa_BayerPhase
        {
            get { return MetadataPropertyId.FromExifPath("9:12"); }
        }

        /// <summary>
        /// Property: RAW Data Precision. Type: int.
        /// </summary>
        public static PropertyId LandeZa_RawDataPrecision
        {
            get { return MetadataPropertyId.FromExifPath("9:13"); }
        }

        /// <summary>
        /// Property: White Balance Mode. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_WhiteBalanceMode
        {
            get { return MetadataPropertyId.FromExifPath("9:19"); }
        }

        /// <summary>
        /// Property: White Balance Scales. Type: array of double[4].
        /// </summary>
        public static PropertyId LandeZa_WhiteBalanceScales
        {
            get { return MetadataPropertyId.FromExifPath("9:20"); }
        }

        /// <summary>
        /// Property:  Lens Info. Type: Array of Byte[200].
        /// </summary>
        public static PropertyId LandeZa_LensInfo
        {
            get { return MetadataPropertyId.FromExifPath("9:22"); }
        }

        /// <summary>
        /// Property: Lens Description. Type: string.
        /// </summary>
        public static PropertyId LandeZa_LensDescription
        {
            get { return MetadataPropertyId.FromExifPath("9:50"); }
        }

        /// <summary>
        /// Property: Lens Id. Type: int.
        /// </summary>
        public static PropertyId LandeZa_LensId
        {
            get { return MetadataPropertyId.FromExifPath("9:51"); }
        }

        /// <summary>
        /// Property: Lens Name. Type: string.
        /// </summary>
        public static PropertyId LandeZa_LensName
        {
            get { return MetadataPropertyId.FromExifPath("9:52"); }
        }

        /// <summary>
        /// Property: Focussing DistanceP. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_FocussingDistance
        {
            get { return MetadataPropertyId.FromExifPath("9:23"); }
        }

        /// <summary>
        /// Property: Body Type. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_BodyType
        {
            get { return MetadataPropertyId.FromExifPath("9:24"); }
        }

        /// <summary>
        /// Property: Jpeg Dimensions. Type: byte[4].
        /// </summary>
        public static PropertyId LandeZa_JpegDimensions
        {
            get { return MetadataPropertyId.FromExifPath("9:28"); }
        }

        /// <summary>
        /// Property: Maker and Model. Type: sbyte[2][16]
        /// </summary>
        public static PropertyId LandeZa_MakerModel
        {
            get { return MetadataPropertyId.FromExifPath("9:29"); }
        }

        /// <summary>
        /// Property: Jpeg Option Compression. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_JpegOpt_Compression
        {
            get { return MetadataPropertyId.FromExifPath("9:30"); }
        }

        /// <summary>
        /// Property: Jpeg Option Compression. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_TiffOpt_Compression
        {
            get { return MetadataPropertyId.FromExifPath("9:31"); }
        }

        /// <summary>
        /// Property: Jpeg Option Compression. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_TiffOpt_Force8Bits
        {
            get { return MetadataPropertyId.FromExifPath("9:32"); }
        }

        /// <summary>
        /// Property: Jpeg Option Compression. Type: ushort.
        /// </summary>
        public static PropertyId LandeZa_JpegOpt_Subsampling
        {
            get { return MetadataPropertyId.FromExifPath("9:35"); }
        }

        /// <summary>
        /// Property: Is Raw HD
        /// </summary>
        public static PropertyId LandeZa_IsDRF
        {
            get { return MetadataPropertyId.FromExifPath("0:53759"); }
        }

        /// <summary>
        /// Property: RAW HD Version
        /// </summary>
        public static PropertyId LandeZa_DRF_Version
        {
            get { return MetadataPropertyId.FromExifPath("0:53504"); }
        }

        /// <summary>
        /// Property: RAW HD Original images ISO
        /// </summary>
        public static PropertyId LandeZa_DRF_OriginalImagesISO
        {
            get { return MetadataPropertyId.FromExifPath("0:53508"); }
        }

        /// <summary>
        /// Property: RAW HD Original images
        /// </summary>
        public static PropertyId LandeZa_DRF_OriginalImagesExposition
        {
            get { return MetadataPropertyId.FromExifPath("0:53509"); }
        }

        /// <summary>
        /// Property: ISO Speed Rating. Type: int.
        /// </summary>
        public static PropertyId LandeZa_IsoSpeedRating
        {
            get { return MetadataPropertyId.FromExifPath("9:53"); }
        }

        /// <summary>
        /// Property: RAW S. Type: int.
        /// </summary>
        public static PropertyId LandeZa_IsSRaw
        {
            get { return MetadataPropertyId.FromExifPath("9:43"); }
        }

        /// <summary>
        /// Property: RAW S. Type: int.
        /// </summary>
        public static PropertyId LandeZa_IsCRaw
        {
            get { return MetadataPropertyId.FromExifPath("9:44"); }
        }
        #endregion
        #endregion

        /// <summary>
        /// Retrieves the ranking value from the provided XMP.
        /// </summary>
        /// <param name="pXMP">XMP data (as string).</param>
        /// <param name="pRanking">Ranking for the provided XMP data.</param>
        /// <returns>True if the ranking value was successfully extracted from XMP; otherwise False.</returns>
        public static bool RankingFromXMP(string pXMP, out int pRanking)
        {
            // pRanking stays 0 on every false return.
            pRanking = 0;

            try
            {
                if (string.IsNullOrEmpty(pXMP))
                {
                    return false;
                }

                // Only the first element written as <xmp:Rating>...</xmp:Rating> is read. Input
                // without it returns false.
                string ranking_start = "<xmp:Rating>";
                string ranking_end = "</xmp:Rating>";

                int ranking_start_index = pXMP.IndexOf(ranking_start);
                if (ranking_start_index < 0)
                {
                    return false;
                }

                // Searching from the opening tag ignores any closing tag that appears earlier. A
                // missing one gives -1 and fails the check below.
                int ranking_end_index = pXMP.IndexOf(ranking_end, ranking_start_index);

                if (ranking_end_index <= ranking_start_index)
                {
                    return false;
                }

                string rankingStr = pXMP.Substring(ranking_start_index + ranking_start.Length,
                                                 (ranking_end_index - (ranking_start_index + ranking_start.Length)));
                
                // "<xmp:Rating></xmp:Rating>" yields an empty string here.
                if (string.IsNullOrEmpty(rankingStr))
                {
                    return false;
                }

                // Surrounding whitespace is allowed: " 3 " gives 3. Non-numeric or out-of-range
                // text throws, and the catch returns false.
                int ranking = int.Parse(rankingStr.Trim());

                // Zero is accepted. Only negative values are rejected.
                if (ranking < 0)
                {
                    return false;
                }

                pRanking = ranking;
            }
            catch
            {
                return false;
            }

            return true;
        }
}
}
