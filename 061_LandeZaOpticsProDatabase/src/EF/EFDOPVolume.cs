/*
 * Stores a volume, a kind of folder entity, with nullable MountPoint, Type and UniqueId strings,
 * and exposes it through the volume interface. The Type string is parsed into a VolumeType. A
 * volume counts as available unless it is removable, in which case the shared volume service must
 * find a drive letter for its UniqueId.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;
using PelveNex.Interfaces;
using PelveNex.Uri;
using System.Runtime.Serialization;


namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBModel", Name = "EFDOPVolume")]
    public partial class EFDOPVolume : EFDOPFolder, IDopVolume
    {
        /// <summary>
        /// Resolved once when the type is initialized and shared by every volume instance.
        /// </summary>
        private static readonly IDopVolumeService VolumeService =
            Services.Helper.ServiceLocator().GetService<IDopVolumeService>();

        #region IDopVolume

        VolumeType IDopVolume.Type
        {
            get
            {
                VolumeType type;
                // Enum.TryParse is case-sensitive, so "Removable" parses but "removable" does not.
                // Null, empty or unknown text falls back to default(VolumeType), the zero value.
                if (Enum.TryParse(Type, out type))
                {
                    return type;
                }
                return default(VolumeType);
            }
        }

        public bool IsAvailable(IDirectoryHelper directoryHelper)
        {
            // Check only Volume that can be recreated by ageing managment
            var volumeType = ((IDopVolume)this).Type;
            string driveLetter;
            // Short-circuits, so the service is called only for removable volumes; the drive
            // letter found is discarded.
            return (volumeType != VolumeType.Removable) ||
                   VolumeService.TryGetVolumeLetter(UniqueId, out driveLetter);
        }

        #endregion

        /// <summary>
        /// Create a new EFDOPVolume object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="modificationDate">Initial value of the ModificationDate property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static EFDOPVolume CreateEFDOPVolume(global::System.Int64 id, global::System.DateTime modificationDate, global::System.String name)
        {
            // MountPoint, Type and UniqueId stay null, so the parsed Type is default(VolumeType)
            // until Type is set.
            var eFDOPVolume = new EFDOPVolume();
            eFDOPVolume.Id = id;
            eFDOPVolume.ModificationDate = modificationDate;
            eFDOPVolume.Name = name;
            return eFDOPVolume;
        }

        #region Primitive Properties

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String MountPoint
        {
            get
            {
                return this._MountPoint;
            }
            set
            {
                this.OnMountPointChanging(value);
                this.ReportPropertyChanging("MountPoint");
                // Passing true as isNullable lets null be stored, matching IsNullable = true in
                // the attribute.
                this._MountPoint = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MountPoint");
                this.OnMountPointChanged();
            }
        }

        private global::System.String _MountPoint;

        partial void OnMountPointChanging(global::System.String value);

        partial void OnMountPointChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this.OnTypeChanging(value);
                this.ReportPropertyChanging("Type");
                this._Type = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Type");
                this.OnTypeChanged();
            }
        }

        private global::System.String _Type;

        partial void OnTypeChanging(global::System.String value);

        partial void OnTypeChanged();

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String UniqueId
        {
            get
            {
                return this._UniqueId;
            }
            set
            {
                this.OnUniqueIdChanging(value);
                this.ReportPropertyChanging("UniqueId");
                this._UniqueId = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UniqueId");
                this.OnUniqueIdChanged();
            }
        }

        private global::System.String _UniqueId;

        partial void OnUniqueIdChanging(global::System.String value);

        partial void OnUniqueIdChanged();

        #endregion
    }
}
