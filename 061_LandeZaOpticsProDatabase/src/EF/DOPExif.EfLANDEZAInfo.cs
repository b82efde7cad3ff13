/*
 * Defines an entity that stores one named info entry, keyed by a 64-bit id, with an optional value
 * and an optional table name and record id. The factory sets the only two non-nullable properties.
 * Each setter passes the new value through StructuralObject validation between the
 * change-reporting calls, which lets the Entity Framework track modifications.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBv7Model", Name = "EFDXOInfo")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public partial class EFDXOInfo : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new EFDXOInfo object.
        /// </summary>
        public static global::LandeZa.OpticsPro.Database.EF.EFDXOInfo CreateEFDXOInfo(global::System.Int64 landeZaInfoId, global::System.String landeZaInfoName)
        {
            // The other three properties are nullable and stay null; for example, LANDEZARecordID
            // has no value until it is set.
            EFDXOInfo eFDXOInfo = new EFDXOInfo();
            // If id is 0, it already equals the field's default, so the setter's equality check
            // reports no change.
            eFDXOInfo.LANDEZAInfoId = landeZaInfoId;
            eFDXOInfo.LANDEZAInfoName = landeZaInfoName;
            return eFDXOInfo;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 LANDEZAInfoId
        {
            get
            {
                return _LANDEZAInfoId;
            }
            set
            {
                // Only the key setter compares before reporting, so assigning the current key
                // value leaves the change tracker untouched.
                if (_LANDEZAInfoId != value)
                {
                    ReportPropertyChanging("LANDEZAInfoId");
                    _LANDEZAInfoId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("LANDEZAInfoId");
                }
            }
        }
        /// <summary>
        /// Key field, which is zero until the factory or the setter assigns it.
        /// </summary>
        private global::System.Int64 _LANDEZAInfoId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String LANDEZATableName
        {
            get
            {
                return _LANDEZATableName;
            }
            set
            {
                ReportPropertyChanging("LANDEZATableName");
                // Passing true allows null, so clearing the table name is accepted.
                _LANDEZATableName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("LANDEZATableName");
            }
        }
        private global::System.String _LANDEZATableName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> LANDEZARecordID
        {
            get
            {
                return _LANDEZARecordID;
            }
            set
            {
                ReportPropertyChanging("LANDEZARecordID");
                // SetValidValue returns a nullable long unchanged, so null stays null.
                _LANDEZARecordID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LANDEZARecordID");
            }
        }
        private Nullable<global::System.Int64> _LANDEZARecordID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String LANDEZAInfoName
        {
            get
            {
                return _LANDEZAInfoName;
            }
            set
            {
                ReportPropertyChanging("LANDEZAInfoName");
                // Passing false marks the name as required, so a null here, including one passed
                // to the factory, throws ConstraintException instead of being stored.
                _LANDEZAInfoName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("LANDEZAInfoName");
            }
        }
        private global::System.String _LANDEZAInfoName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String LANDEZAInfoValue
        {
            get
            {
                return _LANDEZAInfoValue;
            }
            set
            {
                ReportPropertyChanging("LANDEZAInfoValue");
                // Unlike the name, the value may be null, so an entry can exist with a name and no
                // value.
                _LANDEZAInfoValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("LANDEZAInfoValue");
            }
        }
        private global::System.String _LANDEZAInfoValue;

        #endregion
    }
}
