/*
 * Holds a photo's metadata in plain properties instead of a stored record. It is filled once
 * through the IDOPMetadataSetter side and then read through IDOPMetadata. Each readable value has
 * a private setter. The matching setter-interface member is implemented explicitly, so callers
 * must cast to IDOPMetadataSetter to write. Loading from a file, the focal and focus ambiguity
 * updates, and the created-by check are handed to static EFDOPMetadata helpers with this object
 * passed in. As a result, the same logic runs against memory. DopItemMemory.FromPath creates the
 * instance, and the body calibration flag is stored through SetBodyCalibrated.
 */
using System;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Helpers;

namespace LandeZa.OpticsPro.DataModels.Memory
{
    /// <summary>
    /// Internal, so only code in this assembly, such as DopItemMemory.FromPath, can create it.
    /// </summary>
    internal class DopMetadataMemory : IDOPMetadata, IDOPMetadataSetter
    {
        #region IDOPMetadataGetter Members

        /// <summary>
        /// Getter-interface properties use private setters. Outside code reads them here and writes
        /// them only through the explicit IDOPMetadataSetter members further down.
        /// </summary>
        public double? Aperture { get; private set; }

        public double? MaxAperture { get; private set; }

        public double? MaxApertureAlternate { get; private set; }

        public string Author { get; private set; }

        public string Body { get; private set; }

        public string Maker { get; private set; }

        public long? BodyId { get; private set; }

        public bool CanProcess { get; private set; }

        public CannotProcessReason? CannotProcessReason { get; private set; }

        public string CameraBodySoftwareVersion { get; private set; }

        public int CameraBodySoftwareEdition { get; private set; }

        public string Copyright { get; private set; }

        public long? DataSize { get; private set; }

        public double? ExposureBias { get; private set; }

        public double? ExposureTime { get; private set; }

        public double? FlashMode { get; private set; }

        public int? ExposureProgram { get; private set; }

        public bool FocalAmbiguity { get; private set; }

        public double? FocalLength { get; private set; }

        public double? FocalMax { get; private set; }

        public double? FocalMin { get; private set; }

        public bool FocusAmbiguity { get; private set; }

        public string FocusRange { get; private set; }

        public double? FocusingDistance { get; private set; }

        public FileFormat FormatName { get; private set; }

        public long? Height { get; private set; }

        public int? ISO { get; private set; }

        public long? ImageSize { get; private set; }

        public bool IsBodyAllowed { get; private set; }

        /// <summary>
        /// Written only by SetBodyCalibrated. ResetIsBodyCalibrated has an empty body, so it leaves
        /// this value as it is.
        /// </summary>
        public bool IsBodyCalibrated { get; private set; }

        /// <summary>
        /// Worked out on each read from the current field values by the shared EFDOPMetadata
        /// helper.
        /// </summary>
        public bool IsCreatedByLandeZa
        {
            get { return LandeZa.OpticsPro.Database.EF.EFDOPMetadata.GetIsCreatedByLandeza(this); }
        }

        public bool IsRaw { get; private set; }

        public string Lens { get; private set; }

        public int? MeteringMode { get; private set; }

        public DateTime? ModificationDate { get; private set; }

        public short? Rotation { get; private set; }

        public bool RotationAmbiguity { get; private set; }

        public DateTime? ShotDate { get; private set; }

        public string Software { get; private set; }

        public short? ThumbnailRotation { get; private set; }

        public long? Width { get; private set; }

        public Fraction[] LensInfo { get; private set; }

        public string LensId { get; private set; }

        public string LensName { get; private set; }

        public PixelFormat PixelFormat { get; private set; }

        #endregion IDOPMetadataGetter Members

        #region IDOPMetadataSetter Members

        /// <summary>
        /// Reads return true and writes are discarded. This public member serves the getter side.
        /// The explicit IDOPMetadataSetter.IsUpToDate below takes precedence for calls made through
        /// the setter interface.
        /// </summary>
        public bool IsUpToDate
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Each explicit setter forwards to the private setter of the same-named public property. A
        /// value written through the interface is what readers then see.
        /// </summary>
        string IDOPMetadataSetter.CameraBodySoftwareVersion
        {
            set { CameraBodySoftwareVersion = value; }
        }

        PixelFormat IDOPMetadataSetter.PixelFormat
        {
            set { PixelFormat = value; }
        }

        long? IDOPMetadataSetter.DataSize
        {
            set { DataSize = value; }
        }

        FileFormat IDOPMetadataSetter.FormatName
        {
            set { FormatName = value; }
        }

        /// <summary>
        /// The setter interface also declares a getter here. It returns the same backing value as
        /// the public Height, so a loader working only through IDOPMetadataSetter can read back
        /// what it wrote. Width, IsBodyAllowed and IsRaw follow the same pattern.
        /// </summary>
        long? IDOPMetadataSetter.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        long? IDOPMetadataSetter.ImageSize
        {
            set { ImageSize = value; }
        }

        DateTime? IDOPMetadataSetter.ModificationDate
        {
            set { ModificationDate = value; }
        }

        long? IDOPMetadataSetter.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        int? IDOPMetadataSetter.ISO
        {
            set { ISO = value; }
        }

        bool IDOPMetadataSetter.IsBodyAllowed
        {
            get { return IsBodyAllowed; }
            set { IsBodyAllowed = value; }
        }

        bool IDOPMetadataSetter.IsRaw
        {
            get { return IsRaw; }
            set { IsRaw = value; }
        }

        string IDOPMetadataSetter.Lens
        {
            set { Lens = value; }
        }

        int? IDOPMetadataSetter.MeteringMode
        {
            set { MeteringMode = value; }
        }

        short? IDOPMetadataSetter.Rotation
        {
            set { Rotation = value; }
        }

        bool IDOPMetadataSetter.RotationAmbiguity
        {
            set { RotationAmbiguity = value; }
        }

        DateTime? IDOPMetadataSetter.ShotDate
        {
            set { ShotDate = value; }
        }

        string IDOPMetadataSetter.Software
        {
            set { Software = value; }
        }

        short? IDOPMetadataSetter.ThumbnailRotation
        {
            set { ThumbnailRotation = value; }
        }

        string IDOPMetadataSetter.LensId
        {
            set { LensId = value; }
        }

        string IDOPMetadataSetter.LensName
        {
            set { LensName = value; }
        }

        Fraction[] IDOPMetadataSetter.LensInfo
        {
            set { LensInfo = value; }
        }

        string IDOPMetadataSetter.Author
        {
            set { Author = value; }
        }

        string IDOPMetadataSetter.Body
        {
            set { Body = value; }
        }

        string IDOPMetadataSetter.Maker
        {
            set { Maker = value; }
        }

        long? IDOPMetadataSetter.BodyId
        {
            set { BodyId = value; }
        }

        CannotProcessReason? IDOPMetadataSetter.CannotProcessReason
        {
            set { CannotProcessReason = value; }
        }

        string IDOPMetadataSetter.Copyright
        {
            set { Copyright = value; }
        }

        double? IDOPMetadataSetter.Aperture
        {
            set { Aperture = value; }
        }

        double? IDOPMetadataSetter.MaxAperture
        {
            set { MaxAperture = value; }
        }

        double? IDOPMetadataSetter.MaxApertureAlternate
        {
            set { MaxApertureAlternate = value; }
        }

        double? IDOPMetadataSetter.ExposureBias
        {
            set { ExposureBias = value; }
        }

        double? IDOPMetadataSetter.ExposureTime
        {
            set { ExposureTime = value; }
        }

        double? IDOPMetadataSetter.FlashMode
        {
            set { FlashMode = value; }
        }

        int? IDOPMetadataSetter.ExposureProgram
        {
            set { ExposureProgram = value; }
        }

        bool IDOPMetadataSetter.FocalAmbiguity
        {
            set { FocalAmbiguity = value; }
        }

        double? IDOPMetadataSetter.FocalLength
        {
            set { FocalLength = value; }
        }

        double? IDOPMetadataSetter.FocalMax
        {
            set { FocalMax = value; }
        }

        double? IDOPMetadataSetter.FocalMin
        {
            set { FocalMin = value; }
        }

        bool IDOPMetadataSetter.FocusAmbiguity
        {
            set { FocusAmbiguity = value; }
        }

        string IDOPMetadataSetter.FocusRange
        {
            set { FocusRange = value; }
        }

        double? IDOPMetadataSetter.FocusingDistance
        {
            set { FocusingDistance = value; }
        }

        void IDOPMetadataSetter.UpdateBodyAllowed(int softwareEdition)
        {
        }

        public void ResetIsBodyCalibrated()
        {
        }

        void IDOPMetadataSetter.RaiseMetadataChanged()
        {
        }

        void IDOPMetadataSetter.RaiseFocusingAmbiguityChanged()
        {
        }

        /// <summary>
        /// Returns true for every path, whatever its extension or whether the file exists.
        /// </summary>
        bool IDOPMetadataSetter.IsImageSupported(string filePath)
        {
            return true;
        }

        /// <summary>
        /// Hands this object and the path to the shared EFDOPMetadata loader. Both the boolean
        /// result and the out image come straight from that helper.
        /// </summary>
        bool IDOPMetadataSetter.LoadFromFilePath(string filePath, out PelveNex.CorrectionEngine.Interfaces.Image.IImage imageInfo)
        {
            return EFDOPMetadata.LoadFromFilePath(this, filePath, out imageInfo);
        }

        void IDOPMetadataSetter.ResetCannotProcess()
        {
        }

        /// <summary>
        /// Passes the matching profile and the Exif source, together with this object, to the
        /// shared helper.
        /// </summary>
        void IDOPMetadataSetter.UpdateFocalAmbiguity(IProfile profile, PelveNex.CorrectionEngine.Interfaces.Metadata.IExif source)
        {
            LandeZa.OpticsPro.Database.EF.EFDOPMetadata.UpdateFocalAmbiguity(this, profile, source);
        }

        /// <summary>
        /// Same forwarding as the focal variant, but for focus ambiguity.
        /// </summary>
        void IDOPMetadataSetter.UpdateFocusAmbiguity(IProfile profile, PelveNex.CorrectionEngine.Interfaces.Metadata.IExif source)
        {
            EFDOPMetadata.UpdateFocusAmbiguity(this, profile, source);
        }

        /// <summary>
        /// Public, so DopItemMemory.FromPath can set the flag on the concrete type without going
        /// through the setter interface. FromPath calls it after the metadata loader has run.
        /// </summary>
        public void SetBodyCalibrated(bool isCalibrated)
        {
            this.IsBodyCalibrated = isCalibrated;
        }

        #endregion IDOPMetadataSetter Members

        #region IDOPMetadata Members

        public event MetadataChangedHandler MetadataChanged;

        public event Action FocusingAmbiguityChanged;

        public double[] GPSLatitude
        {
            get { throw new NotImplementedException(); }
        }

        public string GPSLatitudeRef
        {
            get { throw new NotImplementedException(); }
        }

        public double[] GPSLongitude
        {
            get { throw new NotImplementedException(); }
        }

        public string GPSLongitudeRef
        {
            get { throw new NotImplementedException(); }
        }

        public double? GPSAltitude
        {
            get { throw new NotImplementedException(); }
        }

        public int? GPSAltitudeRef
        {
            get { throw new NotImplementedException(); }
        }

        #endregion IDOPMetadata Members
        #region IDOPMetadataSetter Members
        /// <summary>
        /// Explicit implementation for the setter interface. The value is dropped, and reads
        /// through the public IsUpToDate still give true.
        /// </summary>
        bool IDOPMetadataSetter.IsUpToDate
        {
            set {  }
        }
        /// <summary>
        /// The GPS setters accept values without storing them.
        /// </summary>
        object[] IDOPMetadataSetter.GPSLatitude
        {
            set {  }
        }
        string IDOPMetadataSetter.GPSLatitudeRef
        {
            set {  }
        }
        object[] IDOPMetadataSetter.GPSLongitude
        {
            set {  }
        }
        string IDOPMetadataSetter.GPSLongitudeRef
        {
            set {  }
        }
        double? IDOPMetadataSetter.GPSAltitude
        {
            set {  }
        }
        int? IDOPMetadataSetter.GPSAltitudeRef
        {
            set {  }
        }
        #endregion
        #region IDOPMetadata Members

        /// <summary>
        /// Unlike the other properties, this one has a public setter. A value assigned here is
        /// stored and read back unchanged.
        /// </summary>
        public int? Rating { get; set; }

        /// <summary>
        /// Reads give null.
        /// </summary>
        public int? XmpRating
        {
            get
            {
                return null;
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reads give false.
        /// </summary>
        public bool IsMultiFrame
        {
            get
            {
                return false;
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public DateTime? XmpModificationDate
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
