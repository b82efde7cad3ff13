/*
 * Maps a row of the folder table to an Entity Framework entity. Folders form a tree through a
 * self-referencing relationship, with volumes (EFDOPVolume) at the roots. FullPath walks the
 * ParentFolder links upward and collects names, refreshing each volume's name from the shared
 * volume service on the way, so reading a path can change stored names. GetVolume walks the same
 * links to the nearest volume and, for network volumes, wraps it with the root of this folder's
 * path. Scalar setters report to change tracking, and navigation properties go through the
 * relationship manager.
 */
namespace LandeZa.OpticsPro.Database.EF
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using LandeZa.OpticsPro.Database.EFTransient;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Logger.Extension;
    using PelveNex.Extensibility;

    [Serializable]
    [EdmEntityTypeAttribute(NamespaceName="OpticsProDBModel", Name="EFDOPFolder")]
    [KnownType(typeof(EFDOPVolume))]
    [DataContractAttribute(IsReference=true)]
    public class EFDOPFolder : System.Data.Entity.Core.Objects.DataClasses.EntityObject, IDopFolder
    {
        /// <summary>
        /// Resolved on first use and shared by every folder instance; both volume-name refreshes in
        /// BuildFullPath go through it.
        /// </summary>
        private static readonly Lazy<IDopVolumeService> VolumeService = Services.Helper.ServiceLocator().GetLazyModule<IDopVolumeService>();

        private long _Id;
        private System.DateTime _ModificationDate;
        private string _Name;
        private Nullable<long> _ParentFolderId;
    
        /// <summary>
        /// Computed on every read with nothing cached, and each read may rename volumes as
        /// BuildFullPath does.
        /// </summary>
        public string FullPath
        {
            get { return BuildFullPath(Name); }
        }

        public IDopVolume GetVolume()
        {
            // Find the bottom most parent volume in the hierarchy
            EFDOPFolder current = this;
            // The walk starts at this object, so a volume returns itself; a null ParentFolder ends
            // the walk.
            while (current != null && !(current is IDopVolume))
            {
                current = current.ParentFolder;
            }

            if (current == null)
            {
                // Reached when the chain of parents ends without any object implementing
                // IDopVolume.
                throw new InvalidOperationException("Unable to find volume associated to folder");
            }

            if (((IDopVolume)current).Type == VolumeType.Network)
            {
                // The root comes from this folder's full path, not the volume's; for a path like
                // \\server\share\a, Path.GetPathRoot gives \\server\share.
                return new NetworkVolumeDecorator((IDopVolume)current, Path.GetPathRoot(FullPath));
            }

            return (IDopVolume)current;
        }

        /// <summary>
        /// Collects this name and each ancestor's name from leaf to root, then reverses them for
        /// Path.Combine. Example: folder Shots under Trips under volume D: gives the list [Shots,
        /// Trips, D:], the root becomes D:\ and the result is D:\Trips\Shots; if the root were
        /// named server, it would become \\server\ and the result \\server\Trips\Shots.
        /// </summary>
        private string BuildFullPath(string name)
        {
            var parent = ParentFolder;

            // Only a parentless volume is renamed here; a root that is not a volume keeps its
            // stored name.
            if (parent == null && this is EFDOPVolume)
            {
                // store the full path path into the volume in case of windows disk because windows get back another namefor disk when bayonet reconnection
                try
                {
                    string diskLetter;
                    if (VolumeService.Value.TryGetVolumeLetter((this as EFDOPVolume).UniqueId, out diskLetter))
                    {
                        // update name
                        name = diskLetter;
                        // Assigning Name runs its setter, so change tracking is notified even when
                        // the letter equals the old name.
                        Name = diskLetter;
                    }
                }
                catch (Exception e)
                {
                    // A failed lookup is logged and swallowed, and the stored name is used; the
                    // lookup for ancestor volumes below has no such guard and lets exceptions
                    // through.
                    Log.Helper.Database().Error(e, "Error in DOPFOlder.Fullpath");
                }
            }

            List<string> path = new List<string> { name };

            while (parent != null)
            {
                if (parent is EFDOPVolume)
                {
                    string diskLetter;
                    // A parent volume is renamed only when the letter differs, so an unchanged
                    // letter raises no change notification.
                    if (VolumeService.Value.TryGetVolumeLetter((parent as EFDOPVolume).UniqueId, out diskLetter) && parent.Name != diskLetter)
                    {
                        // update name
                        parent.Name = diskLetter;
                    }
                }

                path.Add(parent.Name);
                parent = parent.ParentFolder;
            }

            // The last entry is the root; without the trailing separator Path.Combine would yield
            // a drive-relative path such as D:Trips.
            path[path.Count - 1] += "\\";

            // A root without a colon is treated as a network host and given a leading double
            // backslash, forming a UNC path.
            if (!path[path.Count - 1].Contains(':'))
            {
                path[path.Count - 1] = "\\\\" + path[path.Count - 1];
            }

            return Path.Combine(Enumerable.Reverse(path.ToArray()).ToArray());
        }

        /// <summary>
        /// Create a new EFDOPFolder object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="modificationDate">Initial value of the ModificationDate property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static EFDOPFolder CreateEFDOPFolder(long id, global::System.DateTime modificationDate, string name)
        {
            // Sets only the three non-nullable scalars; ParentFolderId and all relationships start
            // empty.
            return new EFDOPFolder
            {
                Id = id,
                ModificationDate = modificationDate,
                Name = name
            };
        }

        #region Primitive Properties

        /// <summary>
        /// Identifier or the folder, also id of an item if not a folder.
        /// If the item is a Folder, this id is an index into the Folder table of the specific library it relies on
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public long Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                // Id is the entity key, and this is the only setter here that skips notifications
                // when the value is unchanged.
                if (this._Id != value)
                {
                    this.ReportPropertyChanging("Id");
                    this._Id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// True time of modification
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime ModificationDate
        {
            get
            {
                return this._ModificationDate;
            }
            set
            {
                this.ReportPropertyChanging("ModificationDate");
                this._ModificationDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ModificationDate");
            }
        }

        /// <summary>
        /// The name of the folder
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                // The false argument marks the value as non-nullable, so Entity Framework rejects
                // a null name.
                this._Name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The Id of the parent folder
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<long> ParentFolderId
        {
            get
            {
                return this._ParentFolderId;
            }
            set
            {
                this.ReportPropertyChanging("ParentFolderId");
                this._ParentFolderId = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ParentFolderId");
            }
        }

        #endregion


        #region Navigation Properties
        /// <summary>
        /// The many end of the self relationship FK_Folders_0_0, whose other end is ParentFolder.
        /// </summary>
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Folders_0_0", "Folders1")]
        [XmlIgnore]
        [SoapIgnore]
        public EntityCollection<EFDOPFolder> Children
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPFolder>("OpticsProDBModel.FK_Folders_0_0", "Folders1");
            }
            set
            {
                // A null assignment is ignored, leaving the existing collection in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPFolder>("OpticsProDBModel.FK_Folders_0_0", "Folders1", value);
                }
            }
        }
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Folders_0_0", "Folders")]
        [XmlIgnore]
        [SoapIgnore]
        public EFDOPFolder ParentFolder
        {
            get
            {
                // Null when no parent is related; GetVolume and BuildFullPath treat that as the
                // top of the tree.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Folders_0_0", "Folders").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Folders_0_0", "Folders").Value = value;
            }
        }
        /// <summary>
        /// Exposes the EntityReference itself for the parent link, so callers can inspect or load
        /// it; a null assignment is ignored.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<EFDOPFolder> ParentFolderReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Folders_0_0", "Folders");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPFolder>("OpticsProDBModel.FK_Folders_0_0", "Folders", value);
                }
            }
        }
        /// <summary>
        /// Links this folder to its file sources through FK_Sources_1_0; null assignments are
        /// ignored, as for Children.
        /// </summary>
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Sources_1_0", "Sources")]
        [XmlIgnore]
        [SoapIgnore]
        public EntityCollection<EFDOPFileSource> FileSources
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPFileSource>("OpticsProDBModel.FK_Sources_1_0", "Sources");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPFileSource>("OpticsProDBModel.FK_Sources_1_0", "Sources", value);
                }
            }
        }
        #endregion

    }
}
