/*
 * Defines the project entity: a 64-bit key, a required output-settings blob, an optional name,
 * creation and last-modification timestamps, and an optional blob. It also exposes the project
 * items linked through the FK_ProjectItem_0 association. The factory sets every non-nullable
 * scalar, and each scalar setter brackets the stored value with ReportPropertyChanging and
 * ReportPropertyChanged so the Entity Framework records modifications. Project items are not kept
 * in a field; they are read from and registered with the entity's relationship manager.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBv7Model", Name = "EFProject")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public partial class EFProject : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Create a new EFProject object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="outputSettings">Initial value of the OutputSettings property.</param>
        /// <param name="creationDate">Initial value of the CreationDate property.</param>
        /// <param name="lastModificationDate">Initial value of the LastModificationDate property.</param>
        public static global::LandeZa.OpticsPro.Database.EF.EFProject CreateEFProject(global::System.Int64 id, global::System.Byte[] outputSettings, global::System.DateTime creationDate, global::System.DateTime lastModificationDate)
        {
            // The factory leaves Name and CafAmbiguityBlob, which are both nullable, as null.
            EFProject eFProject = new EFProject();
            // With an id of 0, the key setter's equality check against the field's default value
            // skips change reporting.
            eFProject.ID = id;
            // A null outputSettings throws ConstraintException from the non-nullable setter, so
            // the factory never returns a project without settings.
            eFProject.OutputSettings = outputSettings;
            eFProject.CreationDate = creationDate;
            eFProject.LastModificationDate = lastModificationDate;
            return eFProject;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Int64 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                // Only the key setter skips reporting when the value is unchanged; the other
                // setters report every assignment.
                if (_ID != value)
                {
                    ReportPropertyChanging("ID");
                    _ID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                }
            }
        }

        private global::System.Int64 _ID;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.Byte[] OutputSettings
        {
            get
            {
                return StructuralObject.GetValidValue(_OutputSettings);
            }
            set
            {
                ReportPropertyChanging("OutputSettings");
                // Passing false rejects null with ConstraintException; an empty array is accepted,
                // because only null is checked.
                _OutputSettings = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("OutputSettings");
            }
        }

        private global::System.Byte[] _OutputSettings;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                ReportPropertyChanging("Name");
                // Passing true lets Name be cleared to null.
                _Name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Name");
            }
        }

        private global::System.String _Name;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.DateTime CreationDate
        {
            get
            {
                return _CreationDate;
            }
            set
            {
                ReportPropertyChanging("CreationDate");
                // SetValidValue returns the DateTime unchanged, so no range check or Kind
                // conversion happens here and the value is stored as given.
                _CreationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CreationDate");
            }
        }

        private global::System.DateTime _CreationDate;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute()]
        public global::System.DateTime LastModificationDate
        {
            get
            {
                return _LastModificationDate;
            }
            set
            {
                ReportPropertyChanging("LastModificationDate");
                // Nothing in this class updates this timestamp when other properties change; it
                // changes only when it is assigned.
                _LastModificationDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LastModificationDate");
            }
        }

        private global::System.DateTime _LastModificationDate;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.Byte[] CafAmbiguityBlob
        {
            get
            {
                return StructuralObject.GetValidValue(_CafAmbiguityBlob);
            }
            set
            {
                ReportPropertyChanging("CafAmbiguityBlob");
                // Passing true allows null, so a project can exist without this blob.
                _CafAmbiguityBlob = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CafAmbiguityBlob");
            }
        }

        private global::System.Byte[] _CafAmbiguityBlob;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_ProjectItem_0", "ProjectItem")]
        public EntityCollection<global::LandeZa.OpticsPro.Database.EF.EFProjectItem> ProjectItems
        {
            get
            {
                // The collection comes from the relationship manager for the ProjectItem role of
                // FK_ProjectItem_0, and the context enables lazy loading, so reading it on an
                // attached project can run a query. XmlIgnore and SoapIgnore keep it out of XML
                // and SOAP serialization, while DataMember keeps it in data-contract
                // serialization.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::LandeZa.OpticsPro.Database.EF.EFProjectItem>("OpticsProDBv7Model.FK_ProjectItem_0", "ProjectItem");
            }
            set
            {
                // A null assignment is ignored and leaves the current collection in place; only a
                // non-null collection is passed to InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::LandeZa.OpticsPro.Database.EF.EFProjectItem>("OpticsProDBv7Model.FK_ProjectItem_0", "ProjectItem", value);
                }
            }
        }

        #endregion
    }
}
