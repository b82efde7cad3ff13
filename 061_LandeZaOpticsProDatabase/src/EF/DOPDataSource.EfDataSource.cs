/*
 * Defines a single-source entity that keeps its content in the entity itself, as a byte array
 * together with a recorded size. A factory fills the key and the required fields. Each property
 * set is bracketed by change notifications, and the availability check always succeeds.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBv7Model", Name = "EFDOPDataSource")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public partial class EFDOPDataSource : EFDOPSingleSource
    {
        /// <summary>
        /// The services a single source needs come from the service locator, as for
        /// EFDOPFileSource.
        /// </summary>
        public EFDOPDataSource()
            : base(PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<PelveNex.Profiles.Interfaces.IProfilesManager>(),
                   PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<PelveNex.Profiles.Interfaces.IProfilesDownloader>(),
                   PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<LandeZa.OpticsPro.Interfaces.Metadata.IMetadataLoader>())
        {
        }

        #region Factory Method
        /// <summary>
        /// Create a new EFDOPDataSource object.
        /// </summary>
        public static global::LandeZa.OpticsPro.Database.EF.EFDOPDataSource CreateEFDOPDataSource(long id, global::System.String name, global::System.String uuid, global::System.Int64 dataSize, global::System.Byte[] data)
        {
            // The parameterless constructor resolves the profiles manager, the profiles downloader
            // and the metadata loader from the service locator. The locator must therefore be set
            // up before any instance is created here.
            EFDOPDataSource eFDOPDataSource = new EFDOPDataSource();
            eFDOPDataSource.Id = id;
            eFDOPDataSource.Name = name;
            eFDOPDataSource.Uuid = uuid;
            eFDOPDataSource.DataSize = dataSize;
            // DataSize is set separately from Data, and nothing here checks that it matches
            // data.Length.
            eFDOPDataSource.Data = data;
            return eFDOPDataSource;
        }
        #endregion
        #region Primitive Properties 

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 DataSize
        {
            get
            {
                return _DataSize;
            }
            set
            {
                // This setter has no equality check, so every assignment is reported to the change
                // tracker as a change, even one that repeats the current value.
                ReportPropertyChanging("DataSize");
                _DataSize = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DataSize");
            }
        }
        private global::System.Int64 _DataSize;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Byte[] Data
        {
            get
            {
                return StructuralObject.GetValidValue(_Data);
            }
            set
            {
                ReportPropertyChanging("Data");
                // Passing false marks Data as non-nullable, so assigning null throws a
                // ConstraintException from the Entity Framework; an empty array is accepted.
                _Data = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Data");
            }
        }
        private global::System.Byte[] _Data;

        #endregion

        /// <summary>
        /// Method used to check whether the source is available.
        /// </summary>
        /// <returns>True if the source is available.</returns>
        protected override bool DoCheckAvailability()
        {
            // No lookup is made, so the availability check reports true for every instance.
            return true;
        }
        
    }
}
