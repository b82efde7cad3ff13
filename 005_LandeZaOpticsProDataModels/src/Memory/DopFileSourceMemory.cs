using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;
using PelveNex.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;

namespace LandeZa.OpticsPro.DataModels.Memory
{
    /// <summary>
    /// In-memory implementation of <see cref="IDopFileSource" />.
    /// <para>
    /// This is useful for performance scenarios o macro-register scenario, where the
    /// output must not be persisted in the database.
    /// </para>
    /// </summary>
    internal class DopFileSourceMemory : IDopFileSource
    {
        private readonly Guid fileSourceGuid;

        /// <summary>
        /// The memory file source
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="dopMetadataMemory"></param>
        public DopFileSourceMemory( [Required] string fullPath, [NotNull] DopMetadataMemory dopMetadataMemory )
        {
            // A fresh Guid per instance, so two memory sources for the same path never share a
            // Guid.
            this.fileSourceGuid = Guid.NewGuid();
            // Name keeps the extension and Extension keeps the dot, e.g. "a/IMG_1.CR2" gives
            // "IMG_1.CR2" and ".CR2".
            this.Name = Path.GetFileName( fullPath );
            this.Extension = Path.GetExtension( fullPath );
            this.FullPath = fullPath;
            this.Metadata = dopMetadataMemory;
        }

        /// <summary>
        /// Full path of the source.
        /// </summary>
        /// <value>
        /// The full path.
        /// </value>
        public string FullPath { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <value>
        /// The extension.
        /// </value>
        public string Extension { get; private set; }

        /// <summary>
        /// <see cref="IDOPMetadata" /> holding image metadata.
        /// Even if this value is not <see langword="null" />, its content may be <see langword="null" />;
        /// <para>
        /// Depending on underlying source, some properties or this object as a whole may be changed.
        /// </para>
        /// </summary>
        /// <value>
        /// The metadata.
        /// </value>
        public IDOPMetadata Metadata { get; private set; }

        /// <summary>
        /// Gets or sets the caf id.
        /// </summary>
        /// <value>
        /// The caf id.
        /// </value>
        public string CafId { get; set; }

        /// <summary>
        /// Gets or sets the matched DB version.
        /// </summary>
        /// <value>
        /// The matched_ DB version.
        /// </value>
        public string MatchedDBVersion { get; set; }

        /// <summary>
        /// Gets or sets the matching caf ids.
        /// </summary>
        /// <value>
        /// The matching caf ids.
        /// </value>
        public string[] MatchingCafIds { get; set; }

        /// <summary>
        /// Gets or sets the module description.
        /// </summary>
        /// <value>
        /// The module description.
        /// </value>
        public string ModuleDescription { get; set; }

        /// <summary>
        /// Set to <see langword="true" /> if a CAF has already been installed in the CalibrationKit, this module is attached to.
        /// </summary>
        /// <value>
        /// <b>true</b> if this instance has installed caf; otherwise, <b>false</b>.
        /// </value>
        public bool HasInstalledCaf
        {
            get
            {
                // Depends only on CafId; InstalledCafIds and MatchingCafIds are not consulted.
                return !String.IsNullOrEmpty( this.CafId );
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has matching cafs.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has matching cafs; otherwise, <c>false</c>.
        /// </value>
        public bool HasMatchingCafs
        {
            // Mirrors HasInstalledCaf rather than looking at MatchingCafIds.
            get { return this.HasInstalledCaf; }
        }

        /// <summary>
        /// <b>true</b> if <see cref="CafAmbiguity" /> is set;
        /// </summary>
        /// <value>
        /// <b>true</b> if this instance has caf ambiguity; otherwise, <b>false</b>.
        /// </value>
        public bool HasCafAmbiguity
        {
            get
            {
                return this.CafAmbiguity != null;
            }
        }

        /// <summary>
        /// <b>true</b> if <see cref="HasCafAmbiguity" /> and <see cref="HasInstalledCaf" />;
        ///  <b>false</b> otherwise.
        /// </summary>
        /// <value>
        /// <b>true</b> if this instance is caf ambiguity resolved; otherwise, <b>false</b>.
        /// </value>
        public bool IsCafAmbiguityResolved
        {
            get
            {
                // Same as HasCafAmbiguity && HasInstalledCaf; a CafId set without an ambiguity
                // never counts as resolved.
                return this.HasCafAmbiguity && !String.IsNullOrEmpty( this.CafId );
            }
        }

        /// <summary>
        /// Information about CAF Ambiguity situation.
        /// <para>
        /// <b>null</b> if this source is not in an ambiguity situation.
        /// </para>
        /// </summary>
        /// <value>
        /// The caf ambiguity.
        /// </value>
        public IDopCafAmbiguity CafAmbiguity { get; set; }

        /// <summary>
        /// List of installed profiles for this source.
        /// <para>
        /// This is used in the update-availability check.
        /// </para>
        /// </summary>
        /// <value>
        /// The installed caf ids.
        /// </value>
        public string[] InstalledCafIds { get; set; }

        public void SetEmptyMetadata()
        {
            // Replaces the instance; anyone holding the previous Metadata object keeps the old
            // one, and MetadataChanged is not raised here.
            Metadata = new DopMetadataMemory();
        }

        public event MetadataChangedHandler MetadataChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        public event SourceItemsChangedHandler SourceItemsChanged;
        public event Action AvailabilityChanged;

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
            get { return this.fileSourceGuid; }
        }

        /// <summary>
        /// This source is never persisted, so it never reports pending changes.
        /// </summary>
        public bool IsModified
        {
            get { return false; }
        }

        /// <summary>
        /// A memory source is never added to a project, so this is always false.
        /// </summary>
        public bool HasItemsInProjects
        {
            get { return false; }
        }

        public CannotProcessReason? CannotProcessReason { get; set; }

        public void AddItem( IDopItem item )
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

        public bool LoadFromProfile( IExif source )
        {
            //Not implemented
            return false;
        }

        public event CafStatusChangedEventHandler CafStatusChanged;
        public event Action<IDopSingleSource> AmbiguityStatusChanged;

        public bool ChangeName( string newname )
        {
            throw new NotImplementedException();
        }

        public void SyncSidecar( bool overwriteDatabase = false )
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The cafId argument is discarded: CafId, HasInstalledCaf and CafStatusChanged stay
        /// unchanged, yet true is returned.
        /// </summary>
        public bool SetCafId( string cafId, bool raisCafStatusChanged )
        {
            // No profile for preview, indeed.

            return true;
        }

        public IProfile UpdateModuleMatching( IExif exif )
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No CAF state is kept here, so there is nothing to announce.
        /// </summary>
        public void RaiseCafStatusChanged()
        {
        }

        /// <summary>
        /// Ambiguity is never tracked for this source, so both updates leave CafAmbiguity as it is.
        /// </summary>
        public void UpdateFocusAmbiguity( IProfile profile, IExif exif )
        {
        }

        public void UpdateFocalAmbiguity( IProfile profile, IExif exif )
        {
        }
    }
}
