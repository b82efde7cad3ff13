/*
 * Wraps one image file that already exists on disk as an item and a single source, built entirely
 * in memory. The DopItemMemory constructor checks the path and then creates a DopFileSourceMemory.
 * That constructor reads the image's EXIF once, picks a profile id when the match is unique,
 * checks camera body calibration, and then passes itself to the metadata loader service. The
 * loaded metadata lives in a DopMetadataMemory, which exposes its values through getters only and
 * is written through its explicit IDOPMetadataSetter members. Calibration is the one value the
 * source sets directly, after loading, through SetBodyCalibrated.
 */
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZaActivation;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Model;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.CompilerServices;

namespace LandeZa.OpticsPro.DataModels
{
    /// <summary>
    /// The item keeps its own Name and its Source, and nothing else. All file metadata is reached
    /// through Source, whose Metadata holds the values the loader filled in.
    /// </summary>
    public class DopItemMemory : IDopItem, Interfaces.Thumbnail.IHasThumbnail, INotifyPropertyChanged
    {

        #region Events

        /// <summary>
        /// A single-file source. All of its work happens in the constructor; most other members
        /// return fixed values or do nothing.
        /// </summary>
        private class DopFileSourceMemory : IDopFileSource, IDopSingleSourceSetter
        {
            public DopFileSourceMemory(string fullPath)
            {
                // Both values come from the string alone, without touching the disk. For example,
                // "shoot\img01.raw" gives Name "img01.raw" and Extension ".raw", with the dot
                // kept.
                this.Name = Path.GetFileName(fullPath);
                this.Extension = Path.GetExtension(fullPath);
                this.FullPath = fullPath;

                // The result is held in a local because Metadata does not exist yet at this point.
                // It is applied only after the loader has run.
                bool isCalibrated = false;

                var profilesManager = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<IProfilesManager>();
                // The format is detected once and reused for both the info load and the
                // calibration check, so the two cannot disagree about the file type.
                var fileFormat = PelveNex.CorrectionEngine.Image.ImageIO.Instance.GetFileFormat(fullPath);
                // The image info is needed only for its EXIF and is disposed when the block ends.
                // Neither the EXIF nor the image is kept on this object.
                using (var imageInfo = PelveNex.CorrectionEngine.Image.ImageIO.Instance.LoadInfoImage(fullPath, fileFormat, LoadImageOptions.Default))
                {
                    var profiles = profilesManager.GetProfiles(imageInfo.Exif);
                    // A profile id is recorded only when exactly one profile matches. With zero or
                    // two matches, CafId stays null, so HasInstalledCaf reads false.
                    if (profiles.Count == 1)
                    {
                        this.CafId = profiles[0].Id;
                    }

                    isCalibrated = CameraBodyRestriction.Instance.IsBodyCalibrated(imageInfo.Exif, fileFormat);

                }

                // The loader receives this half-built source. The cast and the SetBodyCalibrated
                // call that follow need Metadata to be a DopMetadataMemory by the time Load
                // returns. The only assignment of Metadata in this class is in SetEmptyMetadata;
                // if Metadata is still null, the cast yields null and the call throws
                // NullReferenceException.
                var cafLoader = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<LandeZa.OpticsPro.Interfaces.Metadata.IMetadataLoader>();
                cafLoader.Load(this);

                (this.Metadata as DopItemMemory.DopMetadataMemory).SetBodyCalibrated(isCalibrated);
            }

            public event Interfaces.Metadata.MetadataChangedHandler MetadataChanged;

            /// <summary>
            /// Stored exactly as passed to the constructor, with no normalisation.
            /// </summary>
            public string FullPath { get; private set; }

            public string Name { get; private set; }

            public string Extension { get; private set; }

            /// <summary>
            /// The setter is private and SetEmptyMetadata is its only assignment, so Metadata stays
            /// null until that method is called.
            /// </summary>
            public IDOPMetadata Metadata { get; private set; }

            /// <summary>
            /// Each call replaces the existing metadata with a blank instance linked back to this
            /// source. Any values loaded earlier are lost, IsBodyCalibrated included.
            /// </summary>
            public void SetEmptyMetadata()
            {
                this.Metadata = new DopMetadataMemory(this);
            }

            public string CafId { get; set; }

            public string MatchedDBVersion { get; set; }

            public string[] MatchingCafIds { get; set; }

            public string ModuleDescription { get; set; }

            /// <summary>
            /// True for any non-empty id, whether the constructor set it from a unique profile
            /// match or a caller assigned it later.
            /// </summary>
            public bool HasInstalledCaf
            {
                get
                {
                    return !string.IsNullOrEmpty(this.CafId);
                }
            }

            /// <summary>
            /// Returns the same value as HasInstalledCaf; neither MatchingCafIds nor
            /// InstalledCafIds is consulted.
            /// </summary>
            public bool HasMatchingCafs
            {
                get
                {
                    return this.HasInstalledCaf;
                }
            }

            /// <summary>
            /// Depends only on CafAmbiguity being non-null, not on what the ambiguity object
            /// contains.
            /// </summary>
            public bool HasCafAmbiguity
            {
                get
                {
                    return (null != this.CafAmbiguity);
                }
            }

            /// <summary>
            /// Needs both conditions. For example, CafAmbiguity set and CafId "" gives false;
            /// CafAmbiguity null and CafId "x" also gives false.
            /// </summary>
            public bool IsCafAmbiguityResolved
            {
                get
                {
                    return this.HasCafAmbiguity && !string.IsNullOrEmpty(this.CafId);
                }
            }

            public IDopCafAmbiguity CafAmbiguity { get; set; }

            public string[] InstalledCafIds { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;
            public event SourceItemsChangedHandler SourceItemsChanged;
            public event Action AvailabilityChanged;
            #endregion

            #region New Members

            public bool IsAvailable
            {
                get { throw new NotImplementedException(); }
            }

            public IEnumerable<IDopItem> Items
            {
                get { throw new NotImplementedException(); }
            }

            public Guid Guid
            {
                get { return fileSourceGuid; }
            }

            /// <summary>
            /// Generated once per instance. Two sources built from the same path get different
            /// Guids, and a Guid does not survive a new construction.
            /// </summary>
            readonly Guid fileSourceGuid = Guid.NewGuid();

            /// <summary>
            /// Fixed at false; no member of this class tracks changes.
            /// </summary>
            public bool IsModified
            {
                get { return false; }
            }

            public bool HasItemsInProjects
            {
                get { return false; }
            }

            #endregion

            public System.Nullable<Interfaces.Metadata.CannotProcessReason> CannotProcessReason { get; set; }

            public void AddItem(IDopItem item)
            {
                throw new NotImplementedException();
            }

            public void CheckAvailability()
            {
                throw new NotImplementedException();
            }

            public void EnsureItemsAreLoaded()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Returns false without reading the EXIF passed in.
            /// </summary>
            public bool LoadFromProfile(IExif source)
            {
                return false;
            }

            public event CafStatusChangedEventHandler CafStatusChanged;

            public event Action<IDopSingleSource> AmbiguityStatusChanged;

            public bool ChangeName(string newname)
            {
                throw new NotImplementedException();
            }

            public void SyncSidecar(bool overwriteDatabase = false)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Returns true without storing cafId, so CafId keeps its value. Callers that need a
            /// different id assign the CafId property instead.
            /// </summary>
            public bool SetCafId(string cafId, bool raisCafStatusChanged)
            {
                return true;
            }

            public IProfile UpdateModuleMatching(IExif exif)
            {
                throw new NotImplementedException();
            }

            public void RaiseCafStatusChanged()
            {
            }

            /// <summary>
            /// Has no effect on the source. Ambiguity flags are updated through the metadata's own
            /// IDOPMetadataSetter.UpdateFocusAmbiguity and UpdateFocalAmbiguity.
            /// </summary>
            public void UpdateFocusAmbiguity(IProfile profile, IExif exif)
            {
            }

            public void UpdateFocalAmbiguity(IProfile profile, IExif exif)
            {
            }
        }

        /// <summary>
        /// Public properties have private setters, so code outside this class can only write values
        /// after casting to IDOPMetadataSetter. The explicit members below forward each write to
        /// the matching property.
        /// </summary>
        private class DopMetadataMemory : IDOPMetadata, IDOPMetadataSetter
        {
            public DopMetadataMemory(IDopSingleSourceSetter source)
            {
                this.Source = source;
            }

            /// <summary>
            /// Back-reference to the source that owns this metadata; it is fixed at construction.
            /// </summary>
            public IDopSingleSourceSetter Source { get; private set; }

            public event Interfaces.Metadata.MetadataChangedHandler MetadataChanged;

            public event Action FocusingAmbiguityChanged;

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
            /// The explicit setter interface does not reach this value; SetBodyCalibrated is the
            /// only way to change it.
            /// </summary>
            public bool IsBodyCalibrated
            {
                get; private set;
            }

            /// <summary>
            /// Not stored. Each read calls EFDOPMetadata with this instance, so the result follows
            /// the current property values.
            /// </summary>
            public bool IsCreatedByLandeZa
            {
                get
                {
                    return EFDOPMetadata.GetIsCreatedByLandeza(this);
                }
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

            public PelveNex.Helpers.Fraction[] LensInfo { get; private set; }

            public string LensId { get; private set; }

            public string LensName { get; private set; }

            public PixelFormat PixelFormat { get; private set; }

            /// <summary>
            /// Reads true whatever is assigned; both this setter and the explicit interface setter
            /// discard the value.
            /// </summary>
            public bool IsUpToDate { get { return true; } set { } }

            #region Getter-Only Members - Not needed here

            /// <summary>
            /// Each entry forwards to the private setter of the public property with the same name.
            /// Height, Width, IsBodyAllowed and IsRaw also provide getters through the interface.
            /// </summary>
            string IDOPMetadataSetter.CameraBodySoftwareVersion { set { this.CameraBodySoftwareVersion = value; } }
            PixelFormat IDOPMetadataSetter.PixelFormat { set { this.PixelFormat = value; } }
            long? IDOPMetadataSetter.DataSize { set { this.DataSize = value; } }
            FileFormat IDOPMetadataSetter.FormatName { set { this.FormatName = value; } }
            long? IDOPMetadataSetter.Height { get { return this.Height; } set { this.Height = value; } }
            long? IDOPMetadataSetter.ImageSize { set { this.ImageSize = value; } }
            DateTime? IDOPMetadataSetter.ModificationDate { set { this.ModificationDate = value; } }
            long? IDOPMetadataSetter.Width { get { return this.Width; } set { this.Width = value; } }
            int? IDOPMetadataSetter.ISO { set { this.ISO = value; } }
            bool IDOPMetadataSetter.IsBodyAllowed { get { return this.IsBodyAllowed; } set { this.IsBodyAllowed = value; } }
            bool IDOPMetadataSetter.IsRaw { get { return this.IsRaw; } set { this.IsRaw = value; } }
            string IDOPMetadataSetter.Lens { set { this.Lens = value; } }
            int? IDOPMetadataSetter.MeteringMode { set { this.MeteringMode = value; } }
            short? IDOPMetadataSetter.Rotation { set { this.Rotation = value; } }
            bool IDOPMetadataSetter.RotationAmbiguity { set { this.RotationAmbiguity = value; } }
            DateTime? IDOPMetadataSetter.ShotDate { set { this.ShotDate = value; } }
            string IDOPMetadataSetter.Software { set { this.Software = value; } }
            short? IDOPMetadataSetter.ThumbnailRotation { set { this.ThumbnailRotation = value; } }
            string IDOPMetadataSetter.LensId { set { this.LensId = value; } }
            string IDOPMetadataSetter.LensName { set { this.LensName = value; } }
            PelveNex.Helpers.Fraction[] IDOPMetadataSetter.LensInfo { set { this.LensInfo = value; } }
            string IDOPMetadataSetter.Author { set { this.Author = value; } }
            string IDOPMetadataSetter.Body { set { this.Body = value; } }
            string IDOPMetadataSetter.Maker { set { this.Maker = value; } }
            long? IDOPMetadataSetter.BodyId { set { this.BodyId = value; } }
            CannotProcessReason? IDOPMetadataSetter.CannotProcessReason { set { this.CannotProcessReason = value; } }
            string IDOPMetadataSetter.Copyright { set { this.Copyright = value; } }
            double? IDOPMetadataSetter.Aperture { set { this.Aperture = value; } }
            double? IDOPMetadataSetter.MaxAperture { set { this.MaxAperture = value; } }
            double? IDOPMetadataSetter.MaxApertureAlternate { set { this.MaxApertureAlternate = value; } }
            double? IDOPMetadataSetter.ExposureBias { set { this.ExposureBias = value; } }
            double? IDOPMetadataSetter.ExposureTime { set { this.ExposureTime = value; } }
            double? IDOPMetadataSetter.FlashMode { set { this.FlashMode = value; } }
            int? IDOPMetadataSetter.ExposureProgram { set { this.ExposureProgram = value; } }
            bool IDOPMetadataSetter.FocalAmbiguity { set { this.FocalAmbiguity = value; } }
            double? IDOPMetadataSetter.FocalLength { set { this.FocalLength = value; } }
            double? IDOPMetadataSetter.FocalMax { set { this.FocalMax = value; } }
            double? IDOPMetadataSetter.FocalMin { set { this.FocalMin = value; } }
            bool IDOPMetadataSetter.FocusAmbiguity { set { this.FocusAmbiguity = value; } }
            string IDOPMetadataSetter.FocusRange { set { this.FocusRange = value; } }
            double? IDOPMetadataSetter.FocusingDistance { set { this.FocusingDistance = value; } }

            #endregion

            /// <summary>
            /// Does nothing, so software edition plays no part in IsBodyAllowed here. That value
            /// changes only through its explicit setter.
            /// </summary>
            void IDOPMetadataSetter.UpdateBodyAllowed(int softwareEdition)
            {
            }

            /// <summary>
            /// Does nothing, so subscribers to MetadataChanged get no notice when the values
            /// change.
            /// </summary>
            void IDOPMetadataSetter.RaiseMetadataChanged()
            {
            }

            void IDOPMetadataSetter.RaiseFocusingAmbiguityChanged()
            {
            }

            /// <summary>
            /// Accepts any path without inspecting it.
            /// </summary>
            bool IDOPMetadataSetter.IsImageSupported(string filePath)
            {
                return true;
            }

            /// <summary>
            /// The shared EFDOPMetadata routine does the loading into this in-memory instance. Its
            /// bool result and its imageInfo are passed straight back to the caller.
            /// </summary>
            bool IDOPMetadataSetter.LoadFromFilePath(string filePath, out IImage imageInfo)
            {
                return EFDOPMetadata.LoadFromFilePath(this, filePath, out imageInfo);
            }

            void IDOPMetadataSetter.ResetCannotProcess()
            {
            }

            /// <summary>
            /// Handed to EFDOPMetadata with this instance, so the in-memory metadata uses the same
            /// focal ambiguity rules as the database-backed one.
            /// </summary>
            void IDOPMetadataSetter.UpdateFocalAmbiguity(IProfile profile, IExif source)
            {
                EFDOPMetadata.UpdateFocalAmbiguity(this, profile, source);
            }

            /// <summary>
            /// Handed to EFDOPMetadata with this instance, in the same way as the focal case above.
            /// </summary>
            void IDOPMetadataSetter.UpdateFocusAmbiguity(IProfile profile, IExif source)
            {
                EFDOPMetadata.UpdateFocusAmbiguity(this, profile, source);
            }

            /// <summary>
            /// Called by the DopFileSourceMemory constructor after the loader has run, so the
            /// calibration result is the last value written during construction.
            /// </summary>
            public void SetBodyCalibrated(bool isCalibrated)
            {
                this.IsBodyCalibrated = isCalibrated;
            }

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

            bool IDOPMetadataSetter.IsUpToDate { set { } }
            /// <summary>
            /// All of the GPS setters in this group discard their values.
            /// </summary>
            object[] IDOPMetadataSetter.GPSLatitude { set {} }
            string IDOPMetadataSetter.GPSLatitudeRef { set { } }
            object[] IDOPMetadataSetter.GPSLongitude { set { } }
            string IDOPMetadataSetter.GPSLongitudeRef  { set{ } }
            double? IDOPMetadataSetter.GPSAltitude {set {}}
            int? IDOPMetadataSetter.GPSAltitudeRef {set{ } }

            /// <summary>
            /// An ordinary stored value. XmpRating, by contrast, always reads null.
            /// </summary>
            public int? Rating { get; set; }

            public int? XmpRating { get { return null; } set { throw new NotImplementedException(); } }

            public DateTime? XmpModificationDate { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        }

        /// <summary>
        /// The checks run before any image loading. A null or empty path, a path to a directory, or
        /// a path that does not exist all give ArgumentException, because File.Exists returns false
        /// for each of them.
        /// </summary>
        public DopItemMemory(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath) || !File.Exists(fullPath))
            {
                throw new ArgumentException("Invalid fullPath");
            }
            // Set from the path separately from Source.Name. The setter is public, so the two can
            // differ later.
            this.Name = Path.GetFileName(fullPath);
            // Loading metadata and checking calibration happen inside this call. Failures from the
            // image or profile services reach the caller of this constructor.
            this.Source = new DopFileSourceMemory(fullPath);
        }

        #region IDopItem Members

        public string Name { get; set; }
        public IDopSource Source { get; private set; }



        /// <summary>
        /// Not assigned anywhere in this class, so it reads false.
        /// </summary>
        public bool CanProcess { get; private set; }

        #endregion


        #region IDopItemMetadata Members

        public event Interfaces.ItemDeletedHandler ItemDeleted;

        public event Interfaces.ItemDeletingHandler ItemDeleting;

        public event Interfaces.SourceChangedHandler SourceChanged;

        public event Action RotationChanged;

        #endregion

        #region IHasMetadata Members

        public IEnumerable<string> Errors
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

        #region IHasThumbnail members

        public Interfaces.Thumbnail.IThumbnail GetThumbnail()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fixed at true, whether or not the loader filled the source's metadata.
        /// </summary>
        public bool HasMetadata { get { return true; } }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        public BatchStatus ProcessingStatus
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


        public CannotProcessReason? CannotProcessReason
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime CreationDate
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime ModificationDate
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Reads NotSet whatever the file contains.
        /// </summary>
        public Rank Rank
        {
            get
            {
                return Rank.NotSet;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reads NoRotation and does not consult Source.Metadata.Rotation.
        /// </summary>
        public ImageRotation Rotation
        {
            get
            {
                return ImageRotation.NoRotation;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public ICorrectionSettings Settings
        {
            get { throw new NotImplementedException(); }
        }

        public Guid Guid
        {
            get { throw new NotImplementedException(); }
        }

        public bool MustSaveSidecar
        {
            get { throw new NotImplementedException(); }
        }

        public bool Save()
        {
            throw new NotImplementedException();
        }

        public string NameWithoutExtension
        {
            get { throw new NotImplementedException(); }
        }

        public int GetInsertionOrder(IDopProjectList currentList)
        {
            throw new NotImplementedException();
        }

        public int ThreadChangingSource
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

        public void RaiseItemDeleted()
        {
            throw new NotImplementedException();
        }

        public void RaiseItemDeleting(CancelEventArgs args)
        {
            throw new NotImplementedException();
        }

        public void RaiseSourceChanged()
        {
            throw new NotImplementedException();
        }
    }
}
