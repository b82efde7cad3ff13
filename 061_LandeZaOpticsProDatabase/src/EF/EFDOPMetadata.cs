/*
 * Entity Framework entity that holds the metadata of one image and exposes it through IDOPMetadata
 * for reading and IDOPMetadataSetter for writing. The scalar column properties report EF change
 * notifications when set, and wrapper properties translate those columns into richer types. Lens
 * info and GPS coordinates are packed into delimited strings, enums are stored as numbers, and the
 * cannot-process reason is split into persisted flags plus flags computed on each read from body
 * rules and the memory table. Static helpers fill an instance from a file on disk, decide whether
 * the image is supported, and recompute focal and focus ambiguity from a lens profile, holding a
 * DOPDB write lock while they change fields. Body permission and calibration are computed lazily
 * and cached in plain fields until the matching setter method clears them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Activation.Restrictions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;

using PelveNex.CorrectionEngine.Calibration;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Database.EF
{
    using PixelFormat = LandeZa.OpticsPro.Interfaces.Metadata.PixelFormat;

    /// <summary>
    /// Mapped to the OpticsProDBModel conceptual model as EFDOPMetadata and data-contract
    /// serialized with IsReference set, so an object referenced twice in a graph is written once
    /// and restored as one shared instance rather than two copies.
    /// </summary>
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBModel", Name = "EFDOPMetadata")]
    [DataContractAttribute(IsReference = true)]
    public class EFDOPMetadata : EntityObject, IDOPMetadata, IDOPMetadataSetter
    {
        /// <summary>
        /// Cache for IsBodyAllowed, where null means not yet computed. UpdateBodyAllowed clears it
        /// so the next read recomputes, and the IDOPMetadataSetter.IsBodyAllowed setter overwrites
        /// it directly without any restriction check.
        /// </summary>
        private bool? isBodyAllowed;
        /// <summary>
        /// Cache for IsBodyCalibrated, where null means not yet computed; ResetIsBodyCalibrated
        /// returns it to null so the next read asks CameraBodyRestriction again.
        /// </summary>
        private bool? isBodyCalibrated;
        /// <summary>
        /// Holds -1 until UpdateBodyAllowed assigns an edition. This is a plain field with no
        /// EdmScalarProperty attribute, so it lives only on this in-memory instance and is not part
        /// of the mapped entity state.
        /// </summary>
        private int cameraBodySoftwareEdition = -1;

        /// <summary>
        /// Shared by all instances and resolved once, during type initialization, from the helper
        /// service locator. The CannotProcessReason getter asks it whether an image of the stored
        /// size, raw flag and pixel format can be displayed.
        /// </summary>
        internal static readonly IImageMemoryTable ImageMemoryTable = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IImageMemoryTable>();
        /// <summary>
        /// Options handed to LoadInfoImage whenever LoadFromFilePath reads an image; created once
        /// and reused for every call.
        /// </summary>
        private static readonly LoadImageOptions DefaultMetadataLoadImageOptions = new LoadImageOptions(true, true, true);

        #region IDOPMetadata Members

        public bool IsCreatedByLandeZa
        {
            get
            {
                // Delegates to the static helper so the same Software prefix test serves any
                // IDOPMetadata, not only this entity type.
                return GetIsCreatedByLandeza(this);
            }
        }

        /// <summary>
        /// Combines two kinds of flags: those persisted in StoreCannotProcessReason and two that
        /// are computed fresh on each read and never stored (body not allowed, not enough memory).
        /// The setter strips the computed ones again, which keeps them out of the column.
        /// </summary>
        CannotProcessReason? IDOPMetadata.CannotProcessReason
        {
            get
            {
                // A null column is treated as no flags before the computed flags are ORed in.
                // Example: stored null, IsRaw true and the body not allowed yields
                // CameraBodyNotAllowed alone.
                var cannotProcessReason = (CannotProcessReason?)(StoreCannotProcessReason ?? 0);
                // Body permission is only considered for raw files; reading IsBodyAllowed here may
                // run the body restriction check once and cache its answer.
                if (IsRaw && !IsBodyAllowed)
                {
                    cannotProcessReason |= CannotProcessReason.CameraBodyNotAllowed;
                }
                // A null ImageSize is passed as zero. The memory check is not cached, so it is
                // asked again on every read of this property.
                if (!ImageMemoryTable.CanDisplayImage(ImageSize ?? 0, IsRaw, PixelFormat))
                {
                    cannotProcessReason |= CannotProcessReason.NotEnoughMemory;
                }

                // A result with no flag set is turned into null, so callers can test HasValue
                // instead of comparing with Undefined.
                return cannotProcessReason == CannotProcessReason.Undefined ? null : cannotProcessReason;
            }
        }

        /// <summary>
        /// Stored in StoreLensInfo as a flat comma-separated list of numerator,denominator pairs;
        /// the getter rebuilds a new array on every read.
        /// </summary>
        public Fraction[] LensInfo
        {
            get
            {
                if (StoreLensInfo != null)
                {
                    // Example: the column "24,1,70,1" splits into four tokens that become the
                    // fractions 24/1 and 70/1.
                    var values = StoreLensInfo.Split(',');
                    // Half the token count, rounded down: five tokens give two fractions and the
                    // fifth token is ignored. An empty string splits into one empty token and
                    // yields an empty array.
                    var fractions = new Fraction[values.Length / 2];
                    var j = 0;
                    // Stepping by two and stopping before the last index means i + 1 stays inside
                    // the array even when the token count is odd.
                    for (var i = 0; i < values.Length - 1; i += 2)
                    {
                        // Convert.ToInt64 throws FormatException on a token that is not an
                        // integer, so a malformed column makes this getter throw instead of
                        // returning partial data.
                        fractions[j] = new Fraction(Convert.ToInt64(values[i]), Convert.ToInt64(values[i + 1]));
                        ++j;
                    }

                    return fractions;
                }

                // A null column reads back as null; an empty array written through the setter also
                // leaves the column null, so it too reads back as null rather than empty.
                return null;
            }
            private set
            {
                // Cleared first so the first fraction takes the branch without a leading comma,
                // and so a null value leaves the column null.
                StoreLensInfo = null;
                if (value != null)
                {
                    foreach (var fraction in value)
                    {
                        // The first pair is written without a separator and each later pair is
                        // prefixed with a comma, producing "24,1,70,1" for 24/1 and 70/1.
                        // Appending a number to the null string simply yields the number's text.
                        if (StoreLensInfo == null)
                        {
                            // Each append is an assignment through the StoreLensInfo property, so
                            // EF change notifications are reported for each piece as the string
                            // grows.
                            StoreLensInfo += fraction.Numerator;
                            StoreLensInfo += ",";
                            StoreLensInfo += fraction.Denominator;
                        }
                        else
                        {
                            StoreLensInfo += ",";
                            StoreLensInfo += fraction.Numerator;
                            StoreLensInfo += ",";
                            StoreLensInfo += fraction.Denominator;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computed once from the camera body and cached in isBodyAllowed; an image with no BodyId
        /// is reported as not allowed without consulting CameraBodyRestriction.
        /// </summary>
        public bool IsBodyAllowed
        {
            get
            {
                if (isBodyAllowed == null)
                {
                    if (BodyId != null)
                    {
                        // The temporary EXIF block carries only the body type and the raw flag,
                        // and is disposed as soon as the restriction check returns.
                        using (IExif exif = GenerateExifWithBodyData())
                        {
                            // The answer depends on FormatName as well as the body, but changing
                            // FormatName does not clear the cache; only UpdateBodyAllowed or the
                            // interface setter change it.
                            isBodyAllowed = CameraBodyRestriction.Instance.IsBodyAllowed(exif, FormatName);
                        }
                    }
                    else
                    {
                        isBodyAllowed = false;
                    }
                }
                return isBodyAllowed.Value;
            }
        }

        /// <summary>
        /// Same lazy pattern as IsBodyAllowed, cached in isBodyCalibrated; ResetIsBodyCalibrated is
        /// the way to force a fresh check.
        /// </summary>
        public bool IsBodyCalibrated
        {
            get
            {
                if (!isBodyCalibrated.HasValue)
                {
                    if (BodyId.HasValue)
                    {
                        using (IExif exif = GenerateExifWithBodyData())
                        {
                            isBodyCalibrated = CameraBodyRestriction.Instance.IsBodyCalibrated(exif, FormatName);
                        }
                    }
                    else
                    {
                        isBodyCalibrated = false;
                    }
                }
                return isBodyCalibrated.Value;
            }
        }

        /// <summary>
        /// Thin wrapper over the CameraBodySoftVersion column; from outside the class it is written
        /// only through the IDOPMetadataSetter setter.
        /// </summary>
        public string CameraBodySoftwareVersion
        {
            get { return CameraBodySoftVersion; }
            private set
            {
                CameraBodySoftVersion = value;
            }
        }

        /// <summary>
        /// Backed by the in-memory field rather than a column; UpdateBodyAllowed is the path that
        /// changes it from outside.
        /// </summary>
        public int CameraBodySoftwareEdition
        {
            get { return cameraBodySoftwareEdition; }
            private set
            {
                cameraBodySoftwareEdition = value;
            }
        }

        public PixelFormat PixelFormat
        {
            // A null column reads as the PixelFormat value 0; the setter stores the enum's numeric
            // value as a long.
            get { return (PixelFormat)(StorePixelFormat ?? 0); }
            set { StorePixelFormat = (long)value; }
        }

        public FileFormat FormatName
        {
            // A null column reads as the FileFormat value -1 rather than 0; the setter stores the
            // numeric value as a long.
            get { return (FileFormat)(StoreFormatName ?? -1); }
            set { StoreFormatName = (long)value; }
        }        

        #endregion

        #region IDOPMetadataSetter Members

        /// <summary>
        /// Explicit setter for metadata readers, needed because the public property's setter is
        /// private.
        /// </summary>
        string IDOPMetadataSetter.CameraBodySoftwareVersion
        {
            set { CameraBodySoftwareVersion = value; }
        }

        void IDOPMetadataSetter.ResetCannotProcess()
        {
            // Routes through the CannotProcessReason setter, which writes null under the database
            // write lock. Flags computed on read can still appear afterwards.
            ResetCannotProcess(this);
        }

        void IDOPMetadataSetter.ResetIsBodyCalibrated()
        {
            // Only the cache is cleared; the next IsBodyCalibrated read rebuilds the EXIF block
            // and asks CameraBodyRestriction again.
            isBodyCalibrated = null;
        }

        bool IDOPMetadataSetter.IsImageSupported(string filePath)
        {
            // The result comes with a side effect: DetermineIsImageSupported also rewrites this
            // entity's CannotProcessReason.
            return IsImageSupported(this, filePath);
        }

        /// <summary>
        /// Thin forwarder so the static loader can fill any IDOPMetadataSetter, this entity
        /// included.
        /// </summary>
        bool IDOPMetadataSetter.LoadFromFilePath(string filePath, out IImage imageInfo)
        {
            return LoadFromFilePath(this, filePath, out imageInfo);
        }

        /// <summary>
        /// Raised through RaiseMetadataChanged with this instance as the argument.
        /// </summary>
        public event MetadataChangedHandler MetadataChanged;
        void IDOPMetadataSetter.RaiseMetadataChanged()
        {
            // The handler is copied to a local first so an unsubscribe on another thread between
            // the null test and the call cannot leave a null delegate to invoke.
            MetadataChangedHandler eventHandler = MetadataChanged;
            if (eventHandler != null)
            {
                eventHandler(this);
            }
        }
                
        /// <summary>
        /// UpdateFocusAmbiguity raises this through RaiseFocusingAmbiguityChanged only when the
        /// FocusAmbiguity flag actually changes value.
        /// </summary>
        public event Action FocusingAmbiguityChanged;
        void IDOPMetadataSetter.RaiseFocusingAmbiguityChanged()
        {
            var eventHandler = FocusingAmbiguityChanged;
            if (eventHandler != null)
            {
                // Invoked with no arguments; subscribers read the new state from the entity
                // themselves.
                eventHandler();
            }
        }

        void IDOPMetadataSetter.UpdateFocalAmbiguity(IProfile profile, IExif exif)
        {
            // Forwards to the static helper, passing this entity as the metadata to rewrite.
            UpdateFocalAmbiguity(this, profile, exif);
        }

        void IDOPMetadataSetter.UpdateFocusAmbiguity(IProfile profile, IExif exif)
        {
            // Forwards to the static helper, which may raise FocusingAmbiguityChanged on this
            // entity.
            UpdateFocusAmbiguity(this, profile, exif);
        }

        void IDOPMetadataSetter.UpdateBodyAllowed(int softwareEdition)
        {
            // Stores the new edition and drops the cached permission, so the next IsBodyAllowed
            // read, including the one inside the CannotProcessReason getter, re-runs the body
            // restriction check.
            CameraBodySoftwareEdition = softwareEdition;
            isBodyAllowed = null;
        }

        #endregion

        /// <summary>
        /// Factory for a new entity with the key and the non-nullable columns set. IsMultiFrame is
        /// not a parameter and stays false, and every nullable column stays null.
        /// </summary>
        public static EFDOPMetadata CreateEFDOPMetadata(long id, bool focalAmbiguity, bool focusAmbiguity,
            bool rotationAmbiguity, bool isRaw, bool isUpToDate)
        {
            return new EFDOPMetadata {
                Id = id,
                FocalAmbiguity = focalAmbiguity,
                FocusAmbiguity = focusAmbiguity,
                RotationAmbiguity = rotationAmbiguity,
                IsRaw = isRaw,
                IsUpToDate = isUpToDate
            };
        }

        #region Primitive Properties
    
        /// <summary>
        /// Entity key. Unlike the other scalar properties, its setter reports a change only when
        /// the value differs, so assigning the same key leaves EF change tracking untouched.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    // ReportPropertyChanging and ReportPropertyChanged bracket the assignment so
                    // the object state manager can record the original and new values;
                    // SetValidValue is EF's validation hook for scalar values.
                    _Id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("Id");
                }
            }
        }
        private long _Id;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> Aperture
        {
            get
            {
                return _Aperture;
            }
            set
            {
                // This setter reports a change on each assignment, even of an equal value; the
                // same pattern repeats for the non-key scalar properties below.
                ReportPropertyChanging("Aperture");
                _Aperture = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Aperture");
            }
        }
        private Nullable<double> _Aperture;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> MaxAperture
        {
            get
            {
                return _MaxAperture;
            }
            set
            {
                ReportPropertyChanging("MaxAperture");
                _MaxAperture = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MaxAperture");
            }
        }
        private Nullable<double> _MaxAperture;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> MaxApertureAlternate
        {
            get
            {
                return _MaxApertureAlternate;
            }
            set
            {
                ReportPropertyChanging("MaxApertureAlternate");
                _MaxApertureAlternate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MaxApertureAlternate");
            }
        }
        private Nullable<double> _MaxApertureAlternate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Author
        {
            get
            {
                return _Author;
            }
            set
            {
                ReportPropertyChanging("Author");
                // The true argument marks the string as nullable, so null is accepted; passed
                // false, SetValidValue would reject null with a ConstraintException.
                _Author = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Author");
            }
        }
        private string _Author;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Body
        {
            get
            {
                return _Body;
            }
            set
            {
                ReportPropertyChanging("Body");
                _Body = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Body");
            }
        }
        private string _Body;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Copyright
        {
            get
            {
                return _Copyright;
            }
            set
            {
                ReportPropertyChanging("Copyright");
                _Copyright = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Copyright");
            }
        }
        private string _Copyright;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> DataSize
        {
            get
            {
                return _DataSize;
            }
            set
            {
                ReportPropertyChanging("DataSize");
                _DataSize = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DataSize");
            }
        }
        private Nullable<long> _DataSize;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> FlashMode
        {
            get
            {
                return _FlashMode;
            }
            set
            {
                ReportPropertyChanging("FlashMode");
                _FlashMode = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FlashMode");
            }
        }
        private Nullable<double> _FlashMode;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> ExposureProgram
        {
            get
            {
                return _ExposureProgram;
            }
            set
            {
                ReportPropertyChanging("ExposureProgram");
                _ExposureProgram = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ExposureProgram");
            }
        }
        private Nullable<int> _ExposureProgram;
    
        /// <summary>
        /// Set by UpdateFocalAmbiguity together with FocalMin and FocalMax; it becomes true only
        /// when the profile reports a range whose ends differ.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool FocalAmbiguity
        {
            get
            {
                return _FocalAmbiguity;
            }
            set
            {
                ReportPropertyChanging("FocalAmbiguity");
                _FocalAmbiguity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FocalAmbiguity");
            }
        }
        private bool _FocalAmbiguity;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> FocalLength
        {
            get
            {
                return _FocalLength;
            }
            set
            {
                ReportPropertyChanging("FocalLength");
                _FocalLength = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FocalLength");
            }
        }
        /// <summary>
        /// UpdateFocalAmbiguity writes this only when the profile says the focal length is
        /// ambiguous, so otherwise it keeps whatever value it had before.
        /// </summary>
        private Nullable<double> _FocalLength;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> FocalMax
        {
            get
            {
                return _FocalMax;
            }
            set
            {
                ReportPropertyChanging("FocalMax");
                _FocalMax = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FocalMax");
            }
        }
        /// <summary>
        /// Non-null only while FocalAmbiguity is true after UpdateFocalAmbiguity; it is cleared at
        /// the start of each update.
        /// </summary>
        private Nullable<double> _FocalMax;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> FocalMin
        {
            get
            {
                return _FocalMin;
            }
            set
            {
                ReportPropertyChanging("FocalMin");
                _FocalMin = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FocalMin");
            }
        }
        /// <summary>
        /// Paired with FocalMax: both are set together or both cleared.
        /// </summary>
        private Nullable<double> _FocalMin;
    
        /// <summary>
        /// Set by UpdateFocusAmbiguity when no positive focus distance is known but the profile
        /// offers a non-empty focus range.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool FocusAmbiguity
        {
            get
            {
                return _FocusAmbiguity;
            }
            set
            {
                ReportPropertyChanging("FocusAmbiguity");
                _FocusAmbiguity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FocusAmbiguity");
            }
        }
        private bool _FocusAmbiguity;
    
        /// <summary>
        /// Set only from a positive image focus in UpdateFocusAmbiguity; within one update it is
        /// never set together with FocusRange.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> FocusingDistance
        {
            get
            {
                return _FocusingDistance;
            }
            set
            {
                ReportPropertyChanging("FocusingDistance");
                _FocusingDistance = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FocusingDistance");
            }
        }
        private Nullable<double> _FocusingDistance;
    
        /// <summary>
        /// Semicolon-separated list written with invariant culture by UpdateFocusAmbiguity, for
        /// example "0.5;1.2;3".
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string FocusRange
        {
            get
            {
                return _FocusRange;
            }
            set
            {
                ReportPropertyChanging("FocusRange");
                _FocusRange = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FocusRange");
            }
        }
        private string _FocusRange;
    
        /// <summary>
        /// Raw numeric column behind FormatName.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> StoreFormatName
        {
            get
            {
                return _StoreFormatName;
            }
            set
            {
                ReportPropertyChanging("StoreFormatName");
                _StoreFormatName = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StoreFormatName");
            }
        }
        private Nullable<long> _StoreFormatName;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> Height
        {
            get
            {
                return _Height;
            }
            set
            {
                ReportPropertyChanging("Height");
                _Height = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Height");
            }
        }
        private Nullable<long> _Height;
    
        /// <summary>
        /// Pixel count that LoadFromFilePath sets to Width times Height; it is null when either
        /// side is null. The memory check in the CannotProcessReason getter reads it.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> ImageSize
        {
            get
            {
                return _ImageSize;
            }
            set
            {
                ReportPropertyChanging("ImageSize");
                _ImageSize = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ImageSize");
            }
        }
        private Nullable<long> _ImageSize;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> ISO
        {
            get
            {
                return _ISO;
            }
            set
            {
                ReportPropertyChanging("ISO");
                _ISO = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ISO");
            }
        }
        private Nullable<int> _ISO;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Lens
        {
            get
            {
                return _Lens;
            }
            set
            {
                ReportPropertyChanging("Lens");
                _Lens = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Lens");
            }
        }
        private string _Lens;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> MeteringMode
        {
            get
            {
                return _MeteringMode;
            }
            set
            {
                ReportPropertyChanging("MeteringMode");
                _MeteringMode = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MeteringMode");
            }
        }
        private Nullable<int> _MeteringMode;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<short> Rotation
        {
            get
            {
                return _Rotation;
            }
            set
            {
                ReportPropertyChanging("Rotation");
                _Rotation = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Rotation");
            }
        }
        private Nullable<short> _Rotation;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool RotationAmbiguity
        {
            get
            {
                return _RotationAmbiguity;
            }
            set
            {
                ReportPropertyChanging("RotationAmbiguity");
                _RotationAmbiguity = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("RotationAmbiguity");
            }
        }
        private bool _RotationAmbiguity;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> ShotDate
        {
            get
            {
                return _ShotDate;
            }
            set
            {
                ReportPropertyChanging("ShotDate");
                _ShotDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ShotDate");
            }
        }
        private Nullable<System.DateTime> _ShotDate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Software
        {
            get
            {
                return _Software;
            }
            set
            {
                ReportPropertyChanging("Software");
                _Software = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Software");
            }
        }
        private string _Software;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> Width
        {
            get
            {
                return _Width;
            }
            set
            {
                ReportPropertyChanging("Width");
                _Width = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Width");
            }
        }
        private Nullable<long> _Width;
    
        /// <summary>
        /// Read by the CannotProcessReason getter for both the body and memory checks, and copied
        /// into the EXIF block used for body checks.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsRaw
        {
            get
            {
                return _IsRaw;
            }
            set
            {
                ReportPropertyChanging("IsRaw");
                _IsRaw = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsRaw");
            }
        }
        private bool _IsRaw;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> ExposureTime
        {
            get
            {
                return _ExposureTime;
            }
            set
            {
                ReportPropertyChanging("ExposureTime");
                _ExposureTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ExposureTime");
            }
        }
        private Nullable<double> _ExposureTime;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> ExposureBias
        {
            get
            {
                return _ExposureBias;
            }
            set
            {
                ReportPropertyChanging("ExposureBias");
                _ExposureBias = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ExposureBias");
            }
        }
        private Nullable<double> _ExposureBias;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<short> ThumbnailRotation
        {
            get
            {
                return _ThumbnailRotation;
            }
            set
            {
                ReportPropertyChanging("ThumbnailRotation");
                _ThumbnailRotation = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ThumbnailRotation");
            }
        }
        private Nullable<short> _ThumbnailRotation;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> ModificationDate
        {
            get
            {
                return _ModificationDate;
            }
            set
            {
                ReportPropertyChanging("ModificationDate");
                _ModificationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ModificationDate");
            }
        }
        private Nullable<System.DateTime> _ModificationDate;
    
        /// <summary>
        /// Whether it has a value decides if the body checks run at all; its value is narrowed to
        /// 32 bits when copied into the EXIF block.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> BodyId
        {
            get
            {
                return _BodyId;
            }
            set
            {
                ReportPropertyChanging("BodyId");
                _BodyId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("BodyId");
            }
        }
        private Nullable<long> _BodyId;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string LensId
        {
            get
            {
                return _LensId;
            }
            set
            {
                ReportPropertyChanging("LensId");
                _LensId = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("LensId");
            }
        }
        private string _LensId;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string LensName
        {
            get
            {
                return _LensName;
            }
            set
            {
                ReportPropertyChanging("LensName");
                _LensName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("LensName");
            }
        }
        private string _LensName;
    
        /// <summary>
        /// Packed column behind LensInfo in numerator,denominator pair form.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string StoreLensInfo
        {
            get
            {
                return _StoreLensInfo;
            }
            set
            {
                ReportPropertyChanging("StoreLensInfo");
                _StoreLensInfo = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("StoreLensInfo");
            }
        }
        private string _StoreLensInfo;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Maker
        {
            get
            {
                return _Maker;
            }
            set
            {
                ReportPropertyChanging("Maker");
                _Maker = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Maker");
            }
        }
        private string _Maker;
    
        /// <summary>
        /// Holds only persisted flags: the CannotProcessReason setter removes CameraBodyNotAllowed
        /// and NotEnoughMemory before writing here.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<short> StoreCannotProcessReason
        {
            get
            {
                return _StoreCannotProcessReason;
            }
            set
            {
                ReportPropertyChanging("StoreCannotProcessReason");
                _StoreCannotProcessReason = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StoreCannotProcessReason");
            }
        }
        private Nullable<short> _StoreCannotProcessReason;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string CameraBodySoftVersion
        {
            get
            {
                return _CameraBodySoftVersion;
            }
            set
            {
                ReportPropertyChanging("CameraBodySoftVersion");
                _CameraBodySoftVersion = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CameraBodySoftVersion");
            }
        }
        private string _CameraBodySoftVersion;
    
        /// <summary>
        /// Raw numeric column behind PixelFormat.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> StorePixelFormat
        {
            get
            {
                return _StorePixelFormat;
            }
            set
            {
                ReportPropertyChanging("StorePixelFormat");
                _StorePixelFormat = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StorePixelFormat");
            }
        }
        private Nullable<long> _StorePixelFormat;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsUpToDate
        {
            get
            {
                return _IsUpToDate;
            }
            set
            {
                ReportPropertyChanging("IsUpToDate");
                _IsUpToDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsUpToDate");
            }
        }
        private bool _IsUpToDate;
    
        /// <summary>
        /// Packed column behind GPSLatitude: three invariant-culture numbers joined with
        /// semicolons.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string StoreGPSLatitude
        {
            get
            {
                return _StoreGPSLatitude;
            }
            set
            {
                ReportPropertyChanging("StoreGPSLatitude");
                _StoreGPSLatitude = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("StoreGPSLatitude");
            }
        }
        private string _StoreGPSLatitude;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string GPSLatitudeRef
        {
            get
            {
                return _GPSLatitudeRef;
            }
            set
            {
                ReportPropertyChanging("GPSLatitudeRef");
                _GPSLatitudeRef = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GPSLatitudeRef");
            }
        }
        private string _GPSLatitudeRef;
    
        /// <summary>
        /// Packed column behind GPSLongitude, in the same three-value semicolon format as the
        /// latitude column.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string StoreGPSLongitude
        {
            get
            {
                return _StoreGPSLongitude;
            }
            set
            {
                ReportPropertyChanging("StoreGPSLongitude");
                _StoreGPSLongitude = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("StoreGPSLongitude");
            }
        }
        private string _StoreGPSLongitude;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string GPSLongitudeRef
        {
            get
            {
                return _GPSLongitudeRef;
            }
            set
            {
                ReportPropertyChanging("GPSLongitudeRef");
                _GPSLongitudeRef = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GPSLongitudeRef");
            }
        }
        private string _GPSLongitudeRef;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<double> GPSAltitude
        {
            get
            {
                return _GPSAltitude;
            }
            set
            {
                ReportPropertyChanging("GPSAltitude");
                _GPSAltitude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GPSAltitude");
            }
        }
        private Nullable<double> _GPSAltitude;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> GPSAltitudeRef
        {
            get
            {
                return _GPSAltitudeRef;
            }
            set
            {
                ReportPropertyChanging("GPSAltitudeRef");
                _GPSAltitudeRef = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GPSAltitudeRef");
            }
        }
        private Nullable<int> _GPSAltitudeRef;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> Rating
        {
            get
            {
                return _Rating;
            }
            set
            {
                ReportPropertyChanging("Rating");
                _Rating = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Rating");
            }
        }
        private Nullable<int> _Rating;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> XmpRating
        {
            get
            {
                return _XmpRating;
            }
            set
            {
                ReportPropertyChanging("XmpRating");
                _XmpRating = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("XmpRating");
            }
        }
        private Nullable<int> _XmpRating;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> XmpModificationDate
        {
            get
            {
                return _XmpModificationDate;
            }
            set
            {
                ReportPropertyChanging("XmpModificationDate");
                _XmpModificationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("XmpModificationDate");
            }
        }
        private Nullable<System.DateTime> _XmpModificationDate;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<long> SourceId
        {
            get
            {
                return _SourceId;
            }
            set
            {
                ReportPropertyChanging("SourceId");
                _SourceId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("SourceId");
            }
        }
        private Nullable<long> _SourceId;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public bool IsMultiFrame
        {
            get
            {
                return _IsMultiFrame;
            }
            set
            {
                ReportPropertyChanging("IsMultiFrame");
                _IsMultiFrame = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsMultiFrame");
            }
        }
        private bool _IsMultiFrame;

        #endregion
    
        #region Navigation Properties
    
        /// <summary>
        /// Navigation to the related EFDOPSingleSource through the FK_Metadatas_0_0 relationship,
        /// playing the EFDOPSource role; it is excluded from XML and SOAP serialization but kept in
        /// data-contract serialization.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Metadatas_0_0", "EFDOPSource")]
        public EFDOPSingleSource Source
        {
            get
            {
                // Value is null when no related source is loaded or attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPSingleSource>("OpticsProDBModel.FK_Metadatas_0_0", "EFDOPSource").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPSingleSource>("OpticsProDBModel.FK_Metadatas_0_0", "EFDOPSource").Value = value;
            }
        }
    
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<EFDOPSingleSource> SourceReference
        {
            get
            {
                // Returns the EntityReference itself, which allows loading the related source or
                // inspecting the relationship without reading Value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPSingleSource>("OpticsProDBModel.FK_Metadatas_0_0", "EFDOPSource");
            }
            set
            {
                // A null value is ignored; InitializeRelatedReference attaches a detached or
                // deserialized reference to this entity's relationship manager.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPSingleSource>("OpticsProDBModel.FK_Metadatas_0_0", "EFDOPSource", value);
                }
            }
        }

        #endregion

        #region static helpres

        public static bool IsImageSupported(IDOPMetadataSetter metadata, string filePath)
        {
            // Returns the same verdict that DetermineIsImageSupported computes, including its side
            // effect of rewriting CannotProcessReason.
            return DetermineIsImageSupported(filePath, metadata);
        }

        public static void UpdateFocalAmbiguity([NotNull] IDOPMetadataSetter metadata, IProfile profile, IExif exif)
        {
            // These fields are cleared before the lock is taken, so a null profile leaves no
            // ambiguity and no range. FocalLength is not cleared here and keeps its earlier value
            // unless an ambiguity is found.
            metadata.FocalAmbiguity = false;
            metadata.FocalMin = null;
            metadata.FocalMax = null;

            // The write lock is held while the profile loads and fields change, and it is released
            // when the returned object is disposed at the end of the block.
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                if (profile != null)
                {
                    // The profile's data is loaded before it is queried for ambiguity.
                    profile.LoadData();
                    if (ModulesHelper.Instance.IsFocalAmbiguous(profile, exif))
                    {
                        float min;
                        float max;
                        float focal;
                        // Example: min 24 and max 70 store focal, set FocalAmbiguity and keep the
                        // range 24 to 70; min and max both 50 store focal 50 but leave
                        // FocalAmbiguity false.
                        profile.GetFocalLengthAmbiguity(exif, out min, out max, out focal);
                        metadata.FocalLength = focal;
                        // Compared exactly as floats, so any difference at all counts as a range.
                        if (min != max)
                        {
                            metadata.FocalAmbiguity = true;
                            metadata.FocalMin = min;
                            metadata.FocalMax = max;
                        }
                    }
                }
            }
        }

        public static void UpdateFocusAmbiguity([NotNull] IDOPMetadataSetter metadata, IProfile profile, IExif exif)
        {
            // The cast is needed to read the current flag, because the setter interface only
            // writes FocusAmbiguity. The argument must also implement IDOPMetadata or the cast
            // throws InvalidCastException.
            var dopMetadata = (IDOPMetadata)metadata;

            // The prior value is kept so the change event fires only on a real transition.
            var isFocusAmbiguous = dopMetadata.FocusAmbiguity;
            // Cleared before the lock, so a null profile or a failed focus lookup leaves no
            // distance, no ambiguity and no range.
            metadata.FocusingDistance = null;
            metadata.FocusAmbiguity = false;
            metadata.FocusRange = null;

            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                if (profile != null)
                {
                    profile.LoadData();
                    // The range is fetched up front so it is at hand when the image focus turns
                    // out not to be positive.
                    var focusRange = profile.GetFocusRange(exif);
                    float imageFocus;
                    // When GetImageFocus returns false, the fields stay in their cleared state.
                    if (profile.GetImageFocus(exif, out imageFocus))
                    {
                        // Example: a focus of 2.5 stores FocusingDistance 2.5; a focus of 0 with
                        // range [0.5, 1.2, 3] sets FocusAmbiguity and stores "0.5;1.2;3".
                        if (imageFocus > 0)
                        {
                            metadata.FocusingDistance = imageFocus;
                        }
                        else if (focusRange != null && focusRange.Length > 0)
                        {
                            metadata.FocusAmbiguity = true;
                            metadata.FocusRange = string.Join(";", focusRange.Select(f => f.ToString(CultureInfo.InvariantCulture)));
                        }
                    }
                }
            }

            // Checked after the lock is released, so handlers run outside the database lock.
            // Example: false before and a range found now raises the event; true before and a
            // known distance now also raises it.
            if (dopMetadata.FocusAmbiguity != isFocusAmbiguous)
            {
                metadata.RaiseFocusingAmbiguityChanged();
            }
        }

        /// <summary>
        /// Fills format, size, modification date, dimensions, pixel format and support state from a
        /// file on disk; imageInfo returns the loaded image information to the caller.
        /// </summary>
        public static bool LoadFromFilePath(IDOPMetadataSetter metadata, string filePath, out IImage imageInfo)
        {
            imageInfo = null;

            // A null or empty path returns false without touching the metadata.
            if (string.IsNullOrEmpty(filePath)) {
                return false;
            }

            FileInfo fileInfo;
            // The FileInfo constructor throws on malformed paths, for example ones with invalid
            // characters; any such failure is reported as false.
            try 
            {
                fileInfo = new FileInfo(filePath);
            }
            catch (Exception) 
            {
                return false;
            }

            // A missing file returns false before any field is written.
            if (!fileInfo.Exists) {
                return false;
            }

            using (DOPDB.Instance.Lock(DbLockMode.Write)) 
            {
                FileFormat inputFormat = ImageIO.Instance.GetFileFormat(filePath);
                // These three fields are written before image loading, so they are kept even if
                // loading later throws and the method returns false.
                metadata.FormatName = inputFormat;
                metadata.DataSize = fileInfo.Length;
                metadata.ModificationDate = fileInfo.LastWriteTimeUtc;
                
                try 
                {
                    // The image information is loaded with DefaultMetadataLoadImageOptions; any
                    // exception from here on is caught below.
                    imageInfo = ImageIO.Instance.LoadInfoImage(filePath, ImageIO.Instance.GetFileFormat(filePath), DefaultMetadataLoadImageOptions);
                    if (imageInfo != null) 
                    {
                        // The cropped width and height are the dimensions stored.
                        metadata.Width = imageInfo.WidthCropped;
                        metadata.Height = imageInfo.HeightCropped;
                        // Example: 6000 by 4000 gives 24,000,000; a null side makes the product
                        // null.
                        metadata.ImageSize = metadata.Width * metadata.Height;
                        metadata.PixelFormat = PixelFormatHelper.GetPixelFormat(imageInfo);

                        // The return value is ignored; the call is made for the
                        // CannotProcessReason it writes, so an unsupported image still makes this
                        // method return true.
                        DetermineIsImageSupported(filePath, metadata);
                    }
                    // True also when imageInfo is null, in which case only format, size and date
                    // were filled.
                    return true;
                }
                catch (Exception exception) 
                {
                    // Failures are logged and reported as false instead of propagating; imageInfo
                    // may already be non-null if a later step threw.
                    CommonLogExtension.Image(Log.Helper).Error(exception);
                    return false;
                }
            }
        }

        public static bool GetIsCreatedByLandeza(IDOPMetadata metadata)
        {
            // Case-insensitive prefix test with invariant culture: "LandeZa OpticsPro" and
            // "LANDEZA" match, a null Software does not.
            return metadata.Software != null && metadata.Software.StartsWith("landeza", StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        #region static private core methods

        /// <summary>
        /// Decides whether the file can be processed and records why not in CannotProcessReason,
        /// adding the new flag to the existing ones.
        /// </summary>
        private static bool DetermineIsImageSupported(string filePath, IDOPMetadataSetter metadata)
        {
            var isSupported = true;
            // Starts from the image I/O verdict on the file itself.
            var state = ImageIO.Instance.IsImageSupported(filePath);

            // The minimum size overrides that verdict. A lifted comparison with a null Width or
            // Height is false, so missing dimensions never trigger it; with a minimum of 100, a
            // Width of 80 would.
            if ((metadata.Width < ImageRestriction.Instance.MinimumImageSize) || (metadata.Height < ImageRestriction.Instance.MinimumImageSize)) {
                state = SupportedImageState.ImageWrongSizeTooSmall;
            }

            var dopMetadata = metadata as IDOPMetadata;

            switch (state) {
                case SupportedImageState.Supported:
                    // The setter turns Undefined into null, which clears every persisted flag left
                    // by earlier checks.
                    metadata.CannotProcessReason = CannotProcessReason.Undefined;
                    break;
                case SupportedImageState.ImageWrongSizeTooSmall:
                    isSupported = false;
                    // The current reason is read through IDOPMetadata, which includes computed
                    // flags; the setter strips those again, so only persisted flags plus the new
                    // one are stored.
                    metadata.CannotProcessReason = (dopMetadata.CannotProcessReason.GetValueOrDefault(0)) | CannotProcessReason.ImageSizeTooSmall;
                    break;
                case SupportedImageState.NoProfile:
                    isSupported = false;
                    // A NoProfile verdict is recorded as InvalidColorData.
                    metadata.CannotProcessReason = (dopMetadata.CannotProcessReason.GetValueOrDefault(0)) | CannotProcessReason.InvalidColorData;
                    break;
                case SupportedImageState.FileNotFound:
                    isSupported = false;
                    metadata.CannotProcessReason = (dopMetadata.CannotProcessReason.GetValueOrDefault(0) | CannotProcessReason.FileNotFound |
                                                    CannotProcessReason.FileNotFound);
                    break;
                case SupportedImageState.NotChecked:
                    // NotChecked leaves the stored reason untouched and reports the image as
                    // supported.
                    break;
                case SupportedImageState.ImageWrongSizeTooTall:
                case SupportedImageState.ImageWrongSizeTooWide:
                // Too tall, too wide and any state not listed all end up as UnknownError.
                default:
                    isSupported = false;
                    metadata.CannotProcessReason = (dopMetadata.CannotProcessReason.GetValueOrDefault(0)) | CannotProcessReason.UnknownError;
                    break;

            }
            return isSupported;
        }

        private static void ResetCannotProcess(IDOPMetadataSetter metadata)
        {
            // Goes through the interface setter so the write happens under the database lock.
            metadata.CannotProcessReason = null;
        }

        private IExif GenerateExifWithBodyData()
        {
            // Builds a throwaway EXIF block with only the two keys the body restriction checks
            // read here; callers dispose it.
            var exif = Exif.CreateEmpty();
            // Only called when BodyId has a value, since .Value would throw otherwise; the
            // unchecked cast keeps the low 32 bits of the long.
            exif[ExifKey.LandeZaBodyType] = unchecked((uint)BodyId.Value);
            exif[ExifKey.LandeZaIsRaw] = IsRaw;
            return exif;
        }        

        #endregion

        #region IDOPMetadataSetter Members

        /// <summary>
        /// Explicit implementations forward to the EF properties, so interface writes are
        /// change-tracked like direct ones. In this block only Height, Width, IsBodyAllowed and
        /// IsRaw also expose getters, which code such as DetermineIsImageSupported reads through
        /// the interface.
        /// </summary>
        long? IDOPMetadataSetter.DataSize
        {
            set { DataSize = value; }
        }
        FileFormat IDOPMetadataSetter.FormatName
        {
            set { FormatName = value; }
        }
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
            // Writes the cache field directly and skips the restriction check; the value is not a
            // column.
            set { isBodyAllowed = value; }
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
            // Goes through the private LensInfo setter, which packs the fractions into
            // StoreLensInfo.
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
            set
            {
                // The write lock surrounds the column write so it is serialized with the other
                // locked metadata updates.
                using (DOPDB.Instance.Lock(DbLockMode.Write))
                {
                    // Example: ImageSizeTooSmall combined with NotEnoughMemory is stored as
                    // ImageSizeTooSmall alone; a null value stays null.
                    var cannotProcessReason = value & ~(CannotProcessReason.CameraBodyNotAllowed | CannotProcessReason.NotEnoughMemory);
                    // If only computed flags were passed, nothing is left and the column becomes
                    // null.
                    cannotProcessReason = cannotProcessReason == CannotProcessReason.Undefined ? null : cannotProcessReason;

                    // The cast stores the flag bits in the short column.
                    StoreCannotProcessReason = (short?)cannotProcessReason;
		        }
            }
        }
        string IDOPMetadataSetter.Copyright
        {
            set { Copyright = value; }
        }
        double? IDOPMetadataSetter.Aperture
        {
            set { Aperture = value; }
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

        #endregion

        #region GPS Coordinates
        
        /// <summary>
        /// Returns a new array each read, parsed from the three semicolon-separated
        /// invariant-culture numbers in StoreGPSLatitude; a null column gives null.
        /// </summary>
        public double[] GPSLatitude 
        {
            get
            {
                if (StoreGPSLatitude != null)
                {
                    var values = StoreGPSLatitude.Split(';');
                    // Each token is parsed with invariant culture to match the setter; a
                    // non-numeric token throws FormatException.
                    return values.Select(x => Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray();
                }
                return null;
            }
            private set
            {
                StoreGPSLatitude = null;
                if (value != null) 
                {
                    // Exactly three values are required. The column has already been cleared, so a
                    // wrong length leaves StoreGPSLatitude null and then throws.
                    if (value.Length != 3)
                    {
                        throw new ArgumentException("GPS Latitude must contain 3 elements");
                    }
                    // Example: [48, 51, 24.5] is stored as "48;51;24.5", with a dot decimal
                    // separator regardless of the current culture.
                    StoreGPSLatitude = string.Join(";", value.Select(v => v.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }
        object[] IDOPMetadataSetter.GPSLatitude
        {
            // The elements must be boxed doubles: Cast<double> unboxes, so a boxed int or float
            // throws InvalidCastException when ToArray enumerates.
            set { GPSLatitude = value != null ? value.Cast<double>().ToArray() : null; }
        }

        /// <summary>
        /// Same format and rules as GPSLatitude, backed by StoreGPSLongitude.
        /// </summary>
        public double[] GPSLongitude
        {
            get
            {
                if (StoreGPSLongitude != null)
                {
                    var values = StoreGPSLongitude.Split(';');
                    return values.Select(x => Convert.ToDouble(x, CultureInfo.InvariantCulture)).ToArray();
                }
                return null;
            }
            private set
            {
                StoreGPSLongitude = null;
                if (value != null)
                {
                    // As with latitude, a wrong length throws after the column has already been
                    // set to null.
                    if (value.Length != 3) 
                    {
                        throw new ArgumentException("GPS Longitude must contain 3 elements");
                    }
					// Example: [2, 17, 40.2] is stored as "2;17;40.2".
					StoreGPSLongitude = string.Join(";", value.Select(v => v.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }
        object[] IDOPMetadataSetter.GPSLongitude
        {
            // The same unboxing precondition as the latitude setter: each element must be a boxed
            // double.
            set { GPSLongitude = value != null ? value.Cast<double>().ToArray() : null; }
        }

        #endregion 
    }
}
