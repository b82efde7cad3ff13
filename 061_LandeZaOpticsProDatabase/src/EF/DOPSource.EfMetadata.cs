/*
 * Defines a source entity that groups single sources through the
 * EFDOPSingleSourceEFDOPMultipleSource association. Its factory sets the inherited id, name and
 * uuid, and its availability check always succeeds.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBv7Model", Name = "EFDOPMultipleSource")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public partial class EFDOPMultipleSource : EFDOPSource
    {
        #region Factory Method
        /// <summary>
        /// Create a new EFDOPMultipleSource object.
        /// </summary>
        public static global::LandeZa.OpticsPro.Database.EF.EFDOPMultipleSource CreateEFDOPMultipleSource(long id, global::System.String name, global::System.String uuid)
        {
            // No single sources are attached here; the SingleSources collection of a new instance
            // starts empty and is filled through the relationship manager.
            EFDOPMultipleSource eFDOPMultipleSource = new EFDOPMultipleSource();
            eFDOPMultipleSource.Id = id;
            eFDOPMultipleSource.Name = name;
            eFDOPMultipleSource.Uuid = uuid;
            return eFDOPMultipleSource;
        }
        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "EFDOPSingleSourceEFDOPMultipleSource", "EFDOPSingleSource")]
        public EntityCollection<EFDOPSingleSource> SingleSources
        {
            get
            {
                // The single sources are kept in the relationship manager, not in a field, under
                // the EFDOPSingleSource role of that association.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPSingleSource>("OpticsProDBv7Model.EFDOPSingleSourceEFDOPMultipleSource", "EFDOPSingleSource");
            }
            set
            {
                // Null assignments are ignored, so setting null cannot clear the existing
                // collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPSingleSource>("OpticsProDBv7Model.EFDOPSingleSourceEFDOPMultipleSource", "EFDOPSingleSource", value);
                }
            }
        }

        #endregion

        /// <summary>
        /// Method used to check whether the source is available.
        /// </summary>
        /// <returns>True if the source is available.</returns>
        protected override bool DoCheckAvailability()
        {
            // Availability is not worked out from the grouped single sources; every instance
            // reports true.
            return true;
        }
        
    }
}
