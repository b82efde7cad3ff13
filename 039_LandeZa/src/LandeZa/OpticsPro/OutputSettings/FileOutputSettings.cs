/*
 * Holds one output preset for exporting a processed image: destination, naming suffixes, file
 * format, size, resolution, colour profile, JPEG/TIFF quality, sharpening and watermark. Defaults
 * come from SetDefaultValues, which runs from the public constructors and, through the
 * OnDeserializing hook, before DataContractSerializer fills members from a stream. Many setters
 * normalise or reject their input (suffix validation, JPEG clamping, linked width and height).
 * Several raise PropertyChanged with an enum naming the member, some only on a real change and
 * some on every assignment. Clone goes through a private copy constructor that copies every member
 * and rebuilds the watermark.
 */
namespace LandeZa.OpticsPro.OutputSettings
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using LandeZa.OpticsPro.DopCommon.OutputSettings;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    using PelveNex.Helpers;
    using Solvanex.Correction.ICC;
    using Solvanex.Correction.ICC.OutputSettings;

    /// <summary>
    /// KnownType lets DataContractSerializer restore the IWatermark-typed Watermark member as a
    /// Watermark.
    /// </summary>
    [Serializable]
    [KnownType(typeof(Watermark))]
    [DataContract]
    public class FileOutputSettings : IFileOutputSettings, ICloneable, IICCOutputSettings
    {
        #region private Fields

        /// <summary>
        /// A constructor that runs gives this a fresh Guid. The copy constructor then overwrites it
        /// with the source's Id, so a clone keeps the same identity. When deserialized, the value
        /// comes from the stream.
        /// </summary>
        private Guid id = Guid.NewGuid();

        private ImageSizeUnit outputSizeUnit;

        private OutputFormatType formatType;

        /// <summary>
        /// Suffix fields start empty, so a validating setter that rejects a value still leaves a
        /// defined string in place.
        /// </summary>
        private string suffix = string.Empty;
        private string rawSuffix = string.Empty;
        private string rgbSuffix = string.Empty;
        private string snapshotSuffix = string.Empty;

        private double jpegQuality;

        private bool allowResampling;

        private int outputWidth;
        private int outputHeight;
        private int customResolution;

        private bool destinationIsOriginalFolder;

        private string destinationFolder;

        private string customIccProfile;

        #endregion

        public FileOutputSettings()
        {
            this.SetDefaultValues();
        }

        /// <summary>
        /// The three suffixes go through their validating setters after the defaults, so an invalid
        /// one leaves the empty default. OutputName is replaced only by a non-empty name and
        /// otherwise stays empty.
        /// </summary>
        public FileOutputSettings(string rawSuffix, string rgbSuffix, string snapshot, string name)
            : this()
        {
            this.RawSuffix = rawSuffix;
            this.RgbSuffix = rgbSuffix;
            this.SuffixForSnaphot = snapshot;
            if (!string.IsNullOrEmpty(name))
            {
                this.OutputName = name;
            }
        }

        /// <summary>
        /// Does not call SetDefaultValues, so every member is taken from copyFrom. RenderingIntent
        /// is copied only when the source implements IICCOutputSettings; otherwise it keeps its
        /// default enum value.
        /// </summary>
        private FileOutputSettings(IFileOutputSettings copyFrom)
        {
            this.AllowResampling = copyFrom.AllowResampling;
            this.CanDisable = copyFrom.CanDisable;
            this.CustomIccProfile = copyFrom.CustomIccProfile;
            this.CustomResolution = copyFrom.CustomResolution;
            this.DestinationFolder = copyFrom.DestinationFolder;
            this.DestinationIsOriginalFolder = copyFrom.DestinationIsOriginalFolder;
            this.Enabled = copyFrom.Enabled;
            this.FormatType = copyFrom.FormatType;
            this.FullOutputPath = copyFrom.FullOutputPath;
            this.IccProfile = copyFrom.IccProfile;
            this.InterpolationType = copyFrom.InterpolationType;
            this.JpegQuality = copyFrom.JpegQuality;
            // OutputHeight and OutputWidth each set both dimensions, so the later OutputWidth
            // assignment wins. A source reporting width 800 ends with 800 for both.
            this.OutputHeight = copyFrom.OutputHeight;
            this.OutputWidth = copyFrom.OutputWidth;
            this.OutputName = copyFrom.OutputName;
            this.OutputSizeUnit = copyFrom.OutputSizeUnit;
            this.ResolutionUnit = copyFrom.ResolutionUnit;
            this.Suffix = copyFrom.Suffix;
            // Suffixes pass through IsValidSuffix again. One that this class would reject leaves
            // the empty initial value.
            this.SuffixForSnaphot = copyFrom.SuffixForSnaphot;
            this.RawSuffix = copyFrom.RawSuffix;
            this.RgbSuffix = copyFrom.RgbSuffix;
            this.Tiff8Bits = copyFrom.Tiff8Bits;
            this.TiffCompression = copyFrom.TiffCompression;
            this.SavedExifFields = copyFrom.SavedExifFields;
            this.UseRawOrRgbSuffix = copyFrom.UseRawOrRgbSuffix;
            this.OverwriteOutputFile = copyFrom.OverwriteOutputFile;
            this.UseUniqueNaming = copyFrom.UseUniqueNaming;
            this.UseVirtualCopySuffix = copyFrom.UseVirtualCopySuffix;
            this.Id = copyFrom.Id;
            this.Sharpness = copyFrom.Sharpness;
            // The watermark is rebuilt through the Watermark constructor from the source's
            // watermark instead of sharing the reference.
            this.Watermark = new Watermark(copyFrom.Watermark);

            if (copyFrom is IICCOutputSettings)
            {
                var outputSettings = copyFrom as IICCOutputSettings;
                this.RenderingIntent = outputSettings.RenderingIntent;
            }
        }

        /// <summary>
        /// Carries an enum naming the changed member rather than a string. It is raised only by
        /// setters that call RaisePropertyChanged, never by the auto-properties.
        /// </summary>
        public event Action<FileOutputSettingsPropertyName> PropertyChanged;

        /// <summary>
        /// XmlElement names apply only to XmlSerializer reads, such as FromXmlv6;
        /// DataContractSerializer keeps the property names.
        /// </summary>
        [DataMember]
        [XmlElement("ID")]
        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [DataMember]
        public string OutputName { get; set; }

        [DataMember]
        public bool CanDisable { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public string DestinationFolder
        {
            get
            {
                return this.destinationFolder;
            }
            set
            {
                // Raises only on an actual change; assigning the same folder again is silent.
                if (this.destinationFolder != value)
                {
                    this.destinationFolder = value;
                    this.RaisePropertyChanged(FileOutputSettingsPropertyName.DestinationFolder);
                }
            }
        }

        [DataMember]
        public bool DestinationIsOriginalFolder
        {
            get
            {
                return this.destinationIsOriginalFolder;
            }
            set
            {
                if (this.destinationIsOriginalFolder != value)
                {
                    this.destinationIsOriginalFolder = value;
                    this.RaisePropertyChanged(FileOutputSettingsPropertyName.DestinationIsOriginalFolder);
                }
            }
        }

        [DataMember]
        public string Suffix
        {
            get
            {
                return this.suffix;
            }

            set
            {
                // An invalid value is silently ignored and the previous suffix stays; neither an
                // exception nor an event tells the caller.
                if (this.IsValidSuffix(value))
                {
                    this.suffix = value;
                }
            }
        }

        [DataMember]
        [XmlElement("SuffixRaw")]
        public string RawSuffix
        {
            get
            {
                return this.rawSuffix;
            }

            set
            {
                if (this.IsValidSuffix(value))
                {
                    this.rawSuffix = value;
                }
            }
        }

        [DataMember]
        [XmlElement("SuffixRGB")]
        public string RgbSuffix
        {
            get
            {
                return this.rgbSuffix;
            }

            set
            {
                if (this.IsValidSuffix(value))
                {
                    this.rgbSuffix = value;
                }
            }
        }

        [DataMember]
        public string SuffixForSnaphot
        {
            get
            {
                return this.snapshotSuffix;
            }

            set
            {
                if (this.IsValidSuffix(value))
                {
                    this.snapshotSuffix = value;
                }
            }
        }

        [DataMember]
        public bool UseRawOrRgbSuffix { get; set; }

        [DataMember]
        public bool OverwriteOutputFile { get; set; }

        [DataMember]
        public bool UseUniqueNaming { get; set; }

        [DataMember]
        public bool UseVirtualCopySuffix { get; set; }

        [DataMember]
        public bool AllowResampling
        {
            get
            {
                return this.allowResampling;
            }

            // Raises on every assignment, even when the value is unchanged, unlike
            // DestinationFolder or FormatType.
            set
            {
                this.allowResampling = value;
                this.RaisePropertyChanged(FileOutputSettingsPropertyName.AllowResampling);
            }
        }

        [DataMember]
        public OutputFormatType FormatType
        {
            get
            {
                return this.formatType;
            }

            set
            {
                if (this.formatType != value)
                {
                    this.formatType = value;
                    this.RaisePropertyChanged(FileOutputSettingsPropertyName.FormatType);
                }
            }
        }

        [DataMember]
        public int CustomResolution
        {
            get
            {
                return this.customResolution;
            }

            set
            {
                this.customResolution = value;
                this.RaisePropertyChanged(FileOutputSettingsPropertyName.CustomResolution);
            }
        }

        [DataMember]
        public ImageSizeUnit OutputSizeUnit
        {
            get
            {
                return this.outputSizeUnit;
            }

            // MaximumWidth and MinimumWidth depend on the unit, so listeners are also told that
            // both bounds changed.
            set
            {
                this.outputSizeUnit = value;
                this.RaisePropertyChanged(FileOutputSettingsPropertyName.OutputSizeUnit);
                this.RaisePropertyChanged(FileOutputSettingsPropertyName.MaximumWidth);
                this.RaisePropertyChanged(FileOutputSettingsPropertyName.MinimumWidth);
            }
        }

        [DataMember]
        public ImageInterpolation InterpolationType { get; set; }

        [DataMember]
        public int OutputWidth
        {
            get
            {
                return this.outputWidth;
            }

            // Width and height are tied: setting either stores the same value in both, so
            // OutputWidth = 2000 makes OutputHeight 2000 too. Only the OutputWidth event is raised
            // here.
            set
            {
                this.outputWidth = value;
                this.outputHeight = value;

                this.RaisePropertyChanged(FileOutputSettingsPropertyName.OutputWidth);
            }
        }

        [DataMember]
        public int OutputHeight
        {
            get
            {
                return this.outputHeight;
            }

            set
            {
                this.outputHeight = value;
                this.outputWidth = value;

                this.RaisePropertyChanged(FileOutputSettingsPropertyName.OutputHeight);
            }
        }

        /// <summary>
        /// Upper bound for the output size in the current unit: 10000 pixels, 100 centimetres or 40
        /// inches. Any other unit throws ArgumentOutOfRangeException.
        /// </summary>
        public int MaximumWidth
        {
            get
            {
                switch (this.OutputSizeUnit)
                {
                    case ImageSizeUnit.Pixels:
                        return 10000;
                    case ImageSizeUnit.Centimeters:
                        return 100;
                    case ImageSizeUnit.Inches:
                        return 40;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Lower bound in the current unit: 100 pixels, 4 centimetres or 2 inches. For example,
        /// switching OutputSizeUnit to Inches moves the allowed range to 2–40.
        /// </summary>
        public int MinimumWidth
        {
            get
            {
                switch (this.OutputSizeUnit)
                {
                    case ImageSizeUnit.Pixels:
                        return 100;
                    case ImageSizeUnit.Centimeters:
                        return 4;
                    case ImageSizeUnit.Inches:
                        return 2;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        [DataMember]
        public ImageResolutionUnit ResolutionUnit { get; set; }

        [DataMember]
        [XmlElement("ICCProfile")]
        public ImageIccProfile IccProfile { get; set; }

        [DataMember]
        [XmlElement("CustomICCProfile")]
        public string CustomIccProfile
        {
            get
            {
                return this.customIccProfile;
            }

            set
            {
                this.customIccProfile = value;
                this.RaisePropertyChanged(FileOutputSettingsPropertyName.CustomIccProfile);
            }
        }

        [DataMember]
        [XmlElement("JPEGQuality")]
        public double JpegQuality
        {
            get
            {
                return this.jpegQuality;
            }

            set
            {
                // Clamped into 0–100 before storing, so 150 becomes 100 and -5 becomes 0. The
                // event is raised even when the clamped value equals the old one.
                this.jpegQuality = MathHelper.Clamp(value, 0.0, 100.0);
                this.RaisePropertyChanged(FileOutputSettingsPropertyName.JpegQuality);
            }
        }

        /// <summary>
        /// A derived view over Tiff8Bits and TiffCompression, with no storage of its own and no
        /// DataMember. Compression is ignored for 16-bit, so Tiff8Bits false reads as Tiff16bit
        /// whatever TiffCompression holds.
        /// </summary>
        public TiffQualityMode TiffQuality
        {
            get
            {
                if (this.Tiff8Bits)
                {
                    return this.TiffCompression ? TiffQualityMode.Tiff8bitCompressed : TiffQualityMode.Tiff8bit;
                }

                return TiffQualityMode.Tiff16bit;
            }

            set
            {
                // A value outside the three modes changes neither flag, but the event below is
                // still raised.
                switch (value)
                {
                    case TiffQualityMode.Tiff8bit:
                        this.Tiff8Bits = true;
                        this.TiffCompression = false;
                        break;

                    case TiffQualityMode.Tiff8bitCompressed:
                        this.Tiff8Bits = true;
                        this.TiffCompression = true;
                        break;

                    case TiffQualityMode.Tiff16bit:
                        this.Tiff8Bits = false;
                        this.TiffCompression = false;
                        break;
                }

                this.RaisePropertyChanged(FileOutputSettingsPropertyName.TiffQuality);
            }
        }

        [DataMember]
        [XmlElement("TIFFCompression")]
        public bool TiffCompression { get; set; }

        [DataMember]
        [XmlElement("TIFF8Bits")]
        public bool Tiff8Bits { get; set; }

        [DataMember]
        public ExifFields SavedExifFields { get; set; }

        [DataMember]
        public string FullOutputPath { get; set; }

        [DataMember]
        public int Sharpness { get; set; }

        [DataMember]
        public RenderingIntent RenderingIntent { get; set; }

        [DataMember]
        [XmlIgnore]
        public IWatermark Watermark { get; set; }

        internal static readonly int PathMaxLength = 240;

        internal static readonly int SuffixMaxLength = 40;

        /// <summary>
        /// Accepts a suffix of at most 40 characters that contains none of the characters
        /// Path.GetInvalidFileNameChars reports, so it can be appended to a file name; an empty
        /// string passes. A 41-character suffix, or one containing '?' on Windows, is rejected.
        /// </summary>
        public bool IsValidSuffix(string suffixToValidate)
        {
            if (suffixToValidate.Length > FileOutputSettings.SuffixMaxLength)
            {
                return false;
            }

            if (suffixToValidate.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                return false;
            }

            return true;
        }

        public object Clone()
        {
            return new FileOutputSettings(this);
        }

        /// <summary>
        /// Checks for subscribers first, since invoking a null delegate would throw.
        /// </summary>
        private void RaisePropertyChanged(FileOutputSettingsPropertyName propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(propertyName);
            }
        }

        /// <summary>
        /// Members are set through their properties, so defaults go through the same validation and
        /// clamping as later edits.
        /// </summary>
        private void SetDefaultValues()
        {
            this.OutputName = string.Empty;
            this.Enabled = true;
            this.CanDisable = true;

            this.DestinationFolder = string.Empty;
            this.DestinationIsOriginalFolder = true;

            this.Suffix = "_LandeZa";
            this.RawSuffix = string.Empty;
            this.RgbSuffix = string.Empty;
            this.SuffixForSnaphot = string.Empty;

            this.UseRawOrRgbSuffix = false;
            this.UseVirtualCopySuffix = false;

            // Each of these two lines sets both dimensions; the result is 1024 by 1024.
            this.OutputHeight = 1024;
            this.OutputWidth = 1024;
            this.OutputSizeUnit = ImageSizeUnit.Pixels;
            this.InterpolationType = ImageInterpolation.Auto;

            this.ResolutionUnit = ImageResolutionUnit.dpi;
            this.IccProfile = ImageIccProfile.Original;

            this.JpegQuality = 90;
            // TiffQuality = Tiff8bit turns compression off, but the next line turns it back on.
            // The effective default therefore reads back as Tiff8bitCompressed.
            this.TiffQuality = TiffQualityMode.Tiff8bit;
            this.TiffCompression = true;
            this.Tiff8Bits = true;
            this.SavedExifFields = ExifFields.All;
            this.OverwriteOutputFile = false;
            this.UseUniqueNaming = false;
            this.CustomResolution = 72;
            this.CustomIccProfile = string.Empty;
            this.AllowResampling = false;
            this.FormatType = OutputFormatType.Jpeg;
            this.FullOutputPath = string.Empty;
            this.Sharpness = 200;
            // Watermark is XmlIgnore, so loads through XmlSerializer keep this fresh default
            // instance.
            this.Watermark = new Watermark();

            this.RenderingIntent = RenderingIntent.Perceptual;
        }

        /// <summary>
        /// DataContractSerializer creates the object without running a constructor or field
        /// initialisers, so this hook supplies defaults first. Members missing from the stream keep
        /// these defaults.
        /// </summary>
        [OnDeserializing]
        private void InitBeforeDeserializing(StreamingContext context)
        {
            this.SetDefaultValues();
        }
    }
}
