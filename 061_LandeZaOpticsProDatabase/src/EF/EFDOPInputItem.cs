/*
 * Extends the item entity with input-side state: a processing preference stored as a nullable
 * short, the output items made from this input, and virtual copies, which are further input items
 * added to the same Source. A copy's position among its siblings comes from creation order, read
 * under a read lock of the shared database instance. New copies are built and saved under a write
 * lock.
 */
namespace LandeZa.OpticsPro.Database.EF
{
    using System;
    using System.ComponentModel;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using LandeZa.OpticsPro.Interfaces;
    using System.Collections;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using PelveNex.Extensibility;

    [Serializable]
    [EdmEntityTypeAttribute(NamespaceName = "OpticsProDBModel", Name = "EFDOPInputItem")]
    [DataContractAttribute(IsReference = true)]
    public class EFDOPInputItem : EFDOPItem, IDopInputItem, INotifyPropertyChanged
    {
        /// <summary>
        /// The effective value whenever StoreShouldProcess is null.
        /// </summary>
        private const LandeZa.OpticsPro.Interfaces.ShouldProcess DefaultShouldProcess = ShouldProcess.Maybe;

        private Nullable<short> _StoreShouldProcess;

        /// <summary>
        /// Resolves the thumbnail service from the service locator; CreateEFDOPInputItem goes
        /// through this constructor.
        /// </summary>
        public EFDOPInputItem()
            : this(PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<IThumbnailService>())
        { }

        public EFDOPInputItem(IThumbnailService thumbnailService) : base(thumbnailService) { }

        public ShouldProcess ShouldProcess
        {
            // Any stored short is cast to the enum, whether or not it names a defined member.
            get { return (ShouldProcess?)StoreShouldProcess ?? DefaultShouldProcess; }
            set
            {
                // Always stores an explicit value, so the null state cannot be restored through
                // this property.
                StoreShouldProcess = (short)value;
                OnPropertyChanged(nameof(ShouldProcess));
            }
        }

        public int VirtualCopyIndex
        {
            get { return GetCopyIndex(); }
        }

        public override bool MustSaveSidecar
        {
            // && binds before ||, so beyond the base rule a sidecar is needed when no preference
            // was ever stored and at least one output item exists.
            get { return base.MustSaveSidecar || StoreShouldProcess == null && OutputItems.Any(); }
        }

        IEnumerable<IDopOutputItem> IDopInputItem.OutputItems
        {
            get { return OutputItems; }
        }

        /// <summary>
        /// The count includes this item, so the result is true only when another input item shares
        /// the source.
        /// </summary>
        public bool HasSiblings =>
            (StoreSource != null) && (Source.Items.OfType<EFDOPInputItem>().Count() > 1);

        public void AddOutputItem(IDopOutputItem outputItem)
        {
            // Throws InvalidCastException for any IDopOutputItem that is not an EFDOPOutputItem.
            OutputItems.Add((EFDOPOutputItem)outputItem);
            OnPropertyChanged(nameof(OutputItems));
        }

        public IDopInputItem CreateVirtualCopy()
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                var builder = Services.Helper.ServiceLocator().GetModule<IDopItemBuilder>();
                // Assigning ShouldProcess copies the effective value, so a null StoreShouldProcess
                // becomes an explicit Maybe on the copy. CreationDate is the current time, so
                // GetCopyIndex ranks the copy last among the source's copies. Output items are not
                // carried over.
                var virtualCopy = new EFDOPInputItem(thumbnailService)
                {
                    Id = builder.GetNewItemId(),
                    CreationDate = DateTime.UtcNow,
                    ModificationDate = DateTime.UtcNow,
                    Name = Source.Name,
                    ProcessingStatus = BatchStatus.ReadyToProcess,
                    Uuid = Guid.NewGuid().ToString().ToUpper(),
                    Rotation = Rotation,
                    StoreRank = StoreRank,
                    ShouldProcess = ShouldProcess,
                    Settings = Settings.Clone()
                };

                Source.AddItem(virtualCopy);

                // Saved before the write lock is released.
                DOPDB.Instance.SaveChanges();

                return virtualCopy;
            }
        }

        /// <summary>
        /// Undefined when the item has no Source, otherwise the Source's own reason, which may be
        /// null.
        /// </summary>
        public CannotProcessReason? CannotProcessReason => Source == null ? LandeZa.OpticsPro.Interfaces.Metadata.CannotProcessReason.Undefined : Source.CannotProcessReason;

        public int GetCopyIndex()
        {
            using (DOPDB.Instance.Lock(DbLockMode.Read))
            {
                // Gives the 1-based position among the source's input items, ordered by
                // CreationDate. With copies made at 10:00, 10:05 and 10:07, the second gives
                // IndexOf 1 and returns 2. No Source gives 0, and so does an item missing from the
                // list, since IndexOf then returns -1.
                return Source == null ? 0 :
                    Source.Items.OfType<EFDOPInputItem>().OrderBy(i => i.CreationDate).ToList().IndexOf(this) + 1;
            }
        }

        public static EFDOPInputItem CreateEFDOPInputItem(long id, global::System.DateTime creationDate, global::System.DateTime modificationDate, string name, string storeSettings, string uuid)
        {
            return new EFDOPInputItem
            {
                Id = id,
                CreationDate = creationDate,
                ModificationDate = modificationDate,
                Name = name,
                StoreSettings = storeSettings,
                Uuid = uuid
            };
        }

        #region Primitive Properties

        /// <summary>
        /// Processing preference of item, Reset Default / Reset Current / Any
        /// Value : due to EF limitation, we can't use enum type, it must be always possible to parse an integer value as an Enum
        /// Enum : LandeZa.OpticsPro.Interfaces.ShouldProcess
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public Nullable<short> StoreShouldProcess
        {
            get
            {
                return this._StoreShouldProcess;
            }
            set
            {
                // Always reports the change, even when the value is the same.
                this.ReportPropertyChanging("StoreShouldProcess");
                this._StoreShouldProcess = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StoreShouldProcess");
            }
        }
        #endregion

        #region Navigation Properties
        
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("OpticsProDBModel", "FK_Items_1_0", "Items1")]
        [XmlIgnore]
        [SoapIgnore]
        public EntityCollection<EFDOPOutputItem> OutputItems
        {
            get
            {
                // Output items made from this input, reached through FK_Items_1_0; the explicit
                // IDopInputItem.OutputItems exposes the same collection.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFDOPOutputItem>("OpticsProDBModel.FK_Items_1_0", "Items1");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFDOPOutputItem>("OpticsProDBModel.FK_Items_1_0", "Items1", value);
                }
            }
        }

        #endregion

    }
}
