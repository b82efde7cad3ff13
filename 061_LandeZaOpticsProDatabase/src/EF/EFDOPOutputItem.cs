/*
 * Entity Framework entity for an output item that keeps two store columns alongside richer
 * in-memory values. StoreProcessingDuration holds whole seconds and becomes the TimeSpan
 * ProcessingDuration on first read. StoreFormat holds serialized output settings that are turned
 * back into Format on demand. Setting Format serializes it at once into a private buffer, but the
 * store columns are written only in OnBeforeSaveChanges, so that method must run before a save for
 * duration and format changes to persist. InputItem exposes the related input entity through the
 * FK_Items_1_0 relationship.
 */
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Xml.Serialization;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.Extensibility;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;

namespace LandeZa.OpticsPro.Database.EF
{
    [Serializable]
    [EdmEntityType(NamespaceName = "OpticsProDBModel", Name = "EFDOPOutputItem")]
    [DataContract(IsReference = true)]
    public class EFDOPOutputItem : EFDOPItem, IDopOutputItem
    {
        #region Properties

        public TimeSpan ProcessingDuration
        {
            get
            {
                // TimeSpan.MinValue marks "not yet loaded". With StoreProcessingDuration 90, the
                // first read yields 00:01:30. Setting MinValue makes the next read reload from the
                // column.
                if (processingDuration == TimeSpan.MinValue)
                    processingDuration = TimeSpan.FromSeconds(StoreProcessingDuration);

                return processingDuration;
            }
            set => processingDuration = value;
        }

        public IFileOutputSettings Format
        {
            // A null result is not cached, so an empty or null StoreFormat is deserialized again
            // on every read.
            get => fileOutputSettings ?? (fileOutputSettings = DeserializeFormat(StoreFormat));
            set
            {
                fileOutputSettings = value;
                // Only the private buffer is updated here. A null value yields an empty string,
                // which OnBeforeSaveChanges skips, so assigning null does not change StoreFormat.
                storeFormat = SerializeFormat(fileOutputSettings);
            }
        }

        public IDopInputItem InputItem
        {
            get => StoreInputItem;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves the thumbnail service from the service locator. The factory method relies on
        /// this parameterless constructor.
        /// </summary>
        public EFDOPOutputItem()
            : this(Services.Helper.ServiceLocator()
                .GetService<IThumbnailService>())
        {
        }

        public EFDOPOutputItem(IThumbnailService thumbnailService)
            : base(thumbnailService)
        {
        }

        #endregion

        #region Member functions

        public override void OnBeforeSaveChanges(EntityState state)
        {
            base.OnBeforeSaveChanges(state);

            // Reading ProcessingDuration loads it from the column if it is unset, so an untouched
            // value is written back unchanged. The cast drops fractions, so 90.7 seconds is stored
            // as 90.
            StoreProcessingDuration = (long)ProcessingDuration.TotalSeconds;

            // The column is copied from the buffer only after Format has been given non-null
            // settings.
            if (!string.IsNullOrEmpty(storeFormat))
                StoreFormat = storeFormat;
        }

        #endregion

        #region Member variables

        private IFileOutputSettings fileOutputSettings;
        private TimeSpan processingDuration = TimeSpan.MinValue;
        /// <summary>
        /// Stays empty until the Format setter runs, which keeps StoreFormat from being overwritten
        /// for items whose format was never assigned.
        /// </summary>
        string storeFormat = string.Empty;

        #endregion

        #region Helpers

        private IFileOutputSettings DeserializeFormat(string format)
        {
            // Null or empty text means no settings, and no parsing is attempted.
            if (string.IsNullOrEmpty(format))
                return null;

            using (var sr = new System.IO.StringReader(format))
            {
                // The reader is disposed once the settings object has been built from the XML.
                return FileOutputSettingsSerializer.FromXml(sr);
            }
        }

        private string SerializeFormat(IFileOutputSettings settings)
        {
            if (settings == null)
                return string.Empty;

            using (var sw = new System.IO.StringWriter())
            {
                FileOutputSettingsSerializer.ToXml(settings, sw);
                // Returns the whole text the serializer wrote into the writer.
                return sw.ToString();
            }
        }

        #endregion

        #region Factory Methods
    
        /// <summary>
        /// Create a new EFDOPOutputItem object.
        /// </summary>
        /// <param name="id">Initial value of the Id property.</param>
        /// <param name="creationDate">Initial value of the CreationDate property.</param>
        /// <param name="modificationDate">Initial value of the ModificationDate property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="storeSettings">Initial value of the StoreSettings property.</param>
        /// <param name="uuid">Initial value of the Uuid property.</param>
        /// <param name="storeProcessingDuration">Initial value of the StoreProcessingDuration property.</param>
        public static EFDOPOutputItem CreateEFDOPOutputItem(long id, global::System.DateTime creationDate, global::System.DateTime modificationDate, global::System.String name, global::System.String storeSettings, global::System.String uuid, global::System.Int64 storeProcessingDuration)
        {
            // The initializer assigns StoreProcessingDuration directly, so ProcessingDuration
            // still loads from it on first read.
            return new EFDOPOutputItem
            {
                Id = id,
                CreationDate = creationDate,
                ModificationDate = modificationDate,
                Name = name,
                StoreSettings = storeSettings,
                Uuid = uuid,
                StoreProcessingDuration = storeProcessingDuration,
            };
        }

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public global::System.String StoreFormat
        {
            get
            {
                return _StoreFormat;
            }
            set
            {
                // The column is nullable, so SetValidValue is called with true to allow null.
                ReportPropertyChanging("StoreFormat");
                _StoreFormat = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("StoreFormat");
            }
        }
        private global::System.String _StoreFormat;
    
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public global::System.Int64 StoreProcessingDuration
        {
            get
            {
                return _StoreProcessingDuration;
            }
            set
            {
                ReportPropertyChanging("StoreProcessingDuration");
                // The column is non-nullable, so the overload without the nullability flag is
                // used.
                _StoreProcessingDuration = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StoreProcessingDuration");
            }
        }
        private global::System.Int64 _StoreProcessingDuration;

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("OpticsProDBModel", "FK_Items_1_0", "Items")]
        public EFDOPInputItem StoreInputItem
        {
            get
            {
                // Returns the entity currently held by the reference. It can be null when no
                // related input item is attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPInputItem>("OpticsProDBModel.FK_Items_1_0", "Items").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPInputItem>("OpticsProDBModel.FK_Items_1_0", "Items").Value = value;
            }
        }

        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<EFDOPInputItem> StoreInputItemReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFDOPInputItem>("OpticsProDBModel.FK_Items_1_0", "Items");
            }
            set
            {
                // A null assignment is ignored. Otherwise the supplied reference is attached to
                // this entity's relationship manager.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFDOPInputItem>("OpticsProDBModel.FK_Items_1_0", "Items", value);
                }
            }
        }

        #endregion
    }
}
