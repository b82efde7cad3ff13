/*
 * Maps one link between a project and an item as an Entity Framework entity, keyed by ItemId and
 * ProjectId together, with InsertionOrder as a plain value. Scalar setters report each change to
 * the change tracker before and after storing the value, so the owning context can record it. The
 * Item and Project navigation properties hold no fields of their own. They read and write the
 * related entities through the relationship manager, using the named associations and their target
 * roles.
 */
namespace LandeZa.OpticsPro.Database.EF
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

        /// <summary>
        /// EntityObject supplies change tracking and the relationship manager; IsReference=true
        /// makes data-contract serialization keep shared instances and cycles as references.
        /// </summary>
        [EdmEntityTypeAttribute(NamespaceName="OpticsProDBModel", Name="EFDOPProjectItem")]
        [Serializable()]
        [DataContractAttribute(IsReference=true)]
        public class EFDOPProjectItem : EntityObject
        {
            #region Factory Method
        
            /// <summary>
            /// Create a new EFDOPProjectItem object.
            /// </summary>
            /// <param name="itemId">Initial value of the ItemId property.</param>
            /// <param name="projectId">Initial value of the ProjectId property.</param>
            /// <param name="insertionOrder">Initial value of the InsertionOrder property.</param>
            public static EFDOPProjectItem CreateEFDOPProjectItem(global::System.Int64 itemId, global::System.Int64 projectId, global::System.Int64 insertionOrder)
            {
                // Only the three non-nullable scalars are set; Item and Project stay unset until
                // they are assigned or loaded.
                EFDOPProjectItem eFDOPProjectItem = new EFDOPProjectItem();
                eFDOPProjectItem.ItemId = itemId;
                eFDOPProjectItem.ProjectId = projectId;
                eFDOPProjectItem.InsertionOrder = insertionOrder;
                return eFDOPProjectItem;
            }
            #endregion
            #region Primitive Properties
            [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
            [DataMemberAttribute()]
            public global::System.Int64 ItemId
            {
                get
                {
                    return _ItemId;
                }
                set
                {
                    // Assigning the current value does nothing, so an unchanged key raises no
                    // notifications.
                    if (_ItemId != value)
                    {
                        // Changing is reported before the field write and Changed after it, so the
                        // tracker can capture the old value.
                        ReportPropertyChanging("ItemId");
                        _ItemId = StructuralObject.SetValidValue(value);
                        ReportPropertyChanged("ItemId");
                    }
                }
            }
            private global::System.Int64 _ItemId;
    
            [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
            [DataMemberAttribute()]
            public global::System.Int64 ProjectId
            {
                get
                {
                    return _ProjectId;
                }
                set
                {
                    if (_ProjectId != value)
                    {
                        ReportPropertyChanging("ProjectId");
                        _ProjectId = StructuralObject.SetValidValue(value);
                        ReportPropertyChanged("ProjectId");
                    }
                }
            }
            private global::System.Int64 _ProjectId;
    
            [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
            [DataMemberAttribute()]
            public global::System.Int64 InsertionOrder
            {
                get
                {
                    return _InsertionOrder;
                }
                set
                {
                    // Unlike the key setters there is no equality check, so every assignment, even
                    // of the same value, is reported as a change.
                    ReportPropertyChanging("InsertionOrder");
                    _InsertionOrder = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("InsertionOrder");
                }
            }
            private global::System.Int64 _InsertionOrder;
            #endregion
            #region Navigation Properties
            /// <summary>
            /// XmlIgnore and SoapIgnore keep the related item out of XML and SOAP serialization,
            /// while DataMember keeps it in data-contract serialization.
            /// </summary>
            [XmlIgnoreAttribute()]
            [SoapIgnoreAttribute()]
            [DataMemberAttribute()]
            [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_ProjectsItems_1_0", "Items")]
            public EFDOPItem Item
            {
                get
                {
                    // Value is the related item, or null when none is related or it has not been
                    // loaded.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPItem>("OpticsProDBModel.FK_ProjectsItems_1_0", "Items").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPItem>("OpticsProDBModel.FK_ProjectsItems_1_0", "Items").Value = value;
                }
            }
            [BrowsableAttribute(false)]
            [DataMemberAttribute()]
            public EntityReference<EFDOPItem> ItemReference
            {
                get
                {
                    // Returns the reference object itself, which callers can use to load the item
                    // or read its key without touching Value.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPItem>("OpticsProDBModel.FK_ProjectsItems_1_0", "Items");
                }
                set
                {
                    // A null reference is ignored and leaves the current one in place; a non-null
                    // one is installed through InitializeRelatedReference as this entity's
                    // reference for the association.
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPItem>("OpticsProDBModel.FK_ProjectsItems_1_0", "Items", value);
                    }
                }
            }
            [XmlIgnoreAttribute()]
            [SoapIgnoreAttribute()]
            [DataMemberAttribute()]
            [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_ProjectsItems_0_0", "Projects")]
            public EFDOPProjectList Project
            {
                get
                {
                    // Same pattern as Item, over the FK_ProjectsItems_0_0 association with the
                    // Projects role.
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPProjectList>("OpticsProDBModel.FK_ProjectsItems_0_0", "Projects").Value;
                }
                set
                {
                    ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPProjectList>("OpticsProDBModel.FK_ProjectsItems_0_0", "Projects").Value = value;
                }
            }
            [BrowsableAttribute(false)]
            [DataMemberAttribute()]
            public EntityReference<EFDOPProjectList> ProjectReference
            {
                get
                {
                    return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPProjectList>("OpticsProDBModel.FK_ProjectsItems_0_0", "Projects");
                }
                set
                {
                    // As with ItemReference, null leaves the current reference in place.
                    if ((value != null))
                    {
                        ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPProjectList>("OpticsProDBModel.FK_ProjectsItems_0_0", "Projects", value);
                    }
                }
            }
            #endregion
        }
}
