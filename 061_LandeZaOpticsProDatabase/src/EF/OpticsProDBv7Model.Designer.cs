using System;

namespace LandeZa.OpticsPro.Database.EF {
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="OpticsProDBv7Model", Name="EFProjectItem")]
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class EFProjectItem : global::System.Data.Objects.DataClasses.EntityObject {
        #region Factory Method
        /// <summary>
        /// Create a new EFProjectItem object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="originalImageID">Initial value of the OriginalImageID property.</param>
        /// <param name="projectID">Initial value of the ProjectID property.</param>
        /// <param name="addedDate">Initial value of the AddedDate property.</param>
        /// <param name="itemYNMStatus">Initial value of the ItemYNMStatus property.</param>
        /// <param name="itemStatus">Initial value of the ItemStatus property.</param>
        /// <param name="rank">Initial value of the Rank property.</param>
        /// <param name="rotation">Initial value of the Rotation property.</param>
        public static EFProjectItem CreateEFProjectItem(long id, long originalImageID, long projectID, global::System.DateTime addedDate, long itemYNMStatus, long itemStatus, long rank, long rotation) {
            EFProjectItem efProjectItem = new EFProjectItem();
            efProjectItem.ID = id;
            efProjectItem.OriginalImageID = originalImageID;
            efProjectItem.ProjectID = projectID;
            efProjectItem.AddedDate = addedDate;
            efProjectItem.ItemYNMStatus = itemYNMStatus;
            efProjectItem.ItemStatus = itemStatus;
            efProjectItem.Rank = rank;
            efProjectItem.Rotation = rotation;
            return efProjectItem;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ID {
            get {
                return _ID;
            }
            set {
                if (_ID != value) {
                    OnIDChanging(value);
                    ReportPropertyChanging("ID");
                    _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                    OnIDChanged();
                }
            }
        }
        private long _ID;
        partial void OnIDChanging(long value);
        partial void OnIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long OriginalImageID {
            get {
                return _OriginalImageID;
            }
            set {
                OnOriginalImageIDChanging(value);
                ReportPropertyChanging("OriginalImageID");
                _OriginalImageID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("OriginalImageID");
                OnOriginalImageIDChanged();
            }
        }
        private long _OriginalImageID;
        partial void OnOriginalImageIDChanging(long value);
        partial void OnOriginalImageIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ProjectID {
            get {
                return _ProjectID;
            }
            set {
                OnProjectIDChanging(value);
                ReportPropertyChanging("ProjectID");
                _ProjectID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ProjectID");
                OnProjectIDChanged();
            }
        }
        private long _ProjectID;
        partial void OnProjectIDChanging(long value);
        partial void OnProjectIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime AddedDate {
            get {
                return _AddedDate;
            }
            set {
                OnAddedDateChanging(value);
                ReportPropertyChanging("AddedDate");
                _AddedDate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AddedDate");
                OnAddedDateChanged();
            }
        }
        private global::System.DateTime _AddedDate;
        partial void OnAddedDateChanging(global::System.DateTime value);
        partial void OnAddedDateChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ItemYNMStatus {
            get {
                return _ItemYNMStatus;
            }
            set {
                OnItemYNMStatusChanging(value);
                ReportPropertyChanging("ItemYNMStatus");
                _ItemYNMStatus = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ItemYNMStatus");
                OnItemYNMStatusChanged();
            }
        }
        private long _ItemYNMStatus;
        partial void OnItemYNMStatusChanging(long value);
        partial void OnItemYNMStatusChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ItemStatus {
            get {
                return _ItemStatus;
            }
            set {
                OnItemStatusChanging(value);
                ReportPropertyChanging("ItemStatus");
                _ItemStatus = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ItemStatus");
                OnItemStatusChanged();
            }
        }
        private long _ItemStatus;
        partial void OnItemStatusChanging(long value);
        partial void OnItemStatusChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Rank {
            get {
                return _Rank;
            }
            set {
                OnRankChanging(value);
                ReportPropertyChanging("Rank");
                _Rank = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Rank");
                OnRankChanged();
            }
        }
        private long _Rank;
        partial void OnRankChanging(long value);
        partial void OnRankChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CafID {
            get {
                return _CafID;
            }
            set {
                OnCafIDChanging(value);
                ReportPropertyChanging("CafID");
                _CafID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CafID");
                OnCafIDChanged();
            }
        }
        private string _CafID;
        partial void OnCafIDChanging(string value);
        partial void OnCafIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long Rotation {
            get {
                return _Rotation;
            }
            set {
                OnRotationChanging(value);
                ReportPropertyChanging("Rotation");
                _Rotation = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Rotation");
                OnRotationChanged();
            }
        }
        private long _Rotation;
        partial void OnRotationChanging(long value);
        partial void OnRotationChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<long> StackID {
            get {
                return _StackID;
            }
            set {
                OnStackIDChanging(value);
                ReportPropertyChanging("StackID");
                _StackID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StackID");
                OnStackIDChanged();
            }
        }
        private Nullable<long> _StackID;
        partial void OnStackIDChanging(Nullable<long> value);
        partial void OnStackIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SnapshotName {
            get {
                return _SnapshotName;
            }
            set {
                OnSnapshotNameChanging(value);
                ReportPropertyChanging("SnapshotName");
                _SnapshotName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SnapshotName");
                OnSnapshotNameChanged();
            }
        }
        private string _SnapshotName;
        partial void OnSnapshotNameChanging(string value);
        partial void OnSnapshotNameChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] SidecarBlob {
            get {
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(_SidecarBlob);
            }
            set {
                OnSidecarBlobChanging(value);
                ReportPropertyChanging("SidecarBlob");
                _SidecarBlob = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SidecarBlob");
                OnSidecarBlobChanged();
            }
        }
        private byte[] _SidecarBlob;
        partial void OnSidecarBlobChanging(byte[] value);
        partial void OnSidecarBlobChanged();
        #endregion

        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_CorrectedImage_0", "CorrectedImage")]
        public global::System.Data.Objects.DataClasses.EntityCollection<EFCorrectedImage> CorrectedImages {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFCorrectedImage>("OpticsProDBv7Model.FK_CorrectedImage_0", "CorrectedImage");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFCorrectedImage>("OpticsProDBv7Model.FK_CorrectedImage_0", "CorrectedImage", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_ProjectItem_1", "OriginalImage")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        public EFOriginalImage OriginalImage {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFOriginalImage>("OpticsProDBv7Model.FK_ProjectItem_1", "OriginalImage").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFOriginalImage>("OpticsProDBv7Model.FK_ProjectItem_1", "OriginalImage").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<EFOriginalImage> OriginalImageReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFOriginalImage>("OpticsProDBv7Model.FK_ProjectItem_1", "OriginalImage");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFOriginalImage>("OpticsProDBv7Model.FK_ProjectItem_1", "OriginalImage", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_ProjectItem_0", "Project")]
        public EFProject Project {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProject>("OpticsProDBv7Model.FK_ProjectItem_0", "Project").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProject>("OpticsProDBv7Model.FK_ProjectItem_0", "Project").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<EFProject> ProjectReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProject>("OpticsProDBv7Model.FK_ProjectItem_0", "Project");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFProject>("OpticsProDBv7Model.FK_ProjectItem_0", "Project", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_Stack_0", "Stack")]
        public global::System.Data.Objects.DataClasses.EntityCollection<EFStack> Stacks {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFStack>("OpticsProDBv7Model.FK_Stack_0", "Stack");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFStack>("OpticsProDBv7Model.FK_Stack_0", "Stack", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_ProjectItem_01", "Stack")]
        public EFStack Stack {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFStack>("OpticsProDBv7Model.FK_ProjectItem_01", "Stack").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFStack>("OpticsProDBv7Model.FK_ProjectItem_01", "Stack").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<EFStack> StackReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFStack>("OpticsProDBv7Model.FK_ProjectItem_01", "Stack");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFStack>("OpticsProDBv7Model.FK_ProjectItem_01", "Stack", value);
                }
            }
        }
        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="OpticsProDBv7Model", Name="EFCorrectedImage")]
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class EFCorrectedImage : global::System.Data.Objects.DataClasses.EntityObject {
        #region Factory Method
        /// <summary>
        /// Create a new EFCorrectedImage object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="projectItemID">Initial value of the ProjectItemID property.</param>
        /// <param name="uRL">Initial value of the URL property.</param>
        /// <param name="outputFormat">Initial value of the OutputFormat property.</param>
        /// <param name="gUID">Initial value of the GUID property.</param>
        /// <param name="correctedDate">Initial value of the CorrectedDate property.</param>
        /// <param name="imageStatus">Initial value of the ImageStatus property.</param>
        public static EFCorrectedImage CreateEFCorrectedImage(long id, long projectItemID, string uRL, byte[] outputFormat, string gUID, global::System.DateTime correctedDate, long imageStatus) {
            EFCorrectedImage efCorrectedImage = new EFCorrectedImage();
            efCorrectedImage.ID = id;
            efCorrectedImage.ProjectItemID = projectItemID;
            efCorrectedImage.URL = uRL;
            efCorrectedImage.OutputFormat = outputFormat;
            efCorrectedImage.GUID = gUID;
            efCorrectedImage.CorrectedDate = correctedDate;
            efCorrectedImage.ImageStatus = imageStatus;
            return efCorrectedImage;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ID {
            get {
                return _ID;
            }
            set {
                if (_ID != value) {
                    OnIDChanging(value);
                    ReportPropertyChanging("ID");
                    _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                    OnIDChanged();
                }
            }
        }
        private long _ID;
        partial void OnIDChanging(long value);
        partial void OnIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ProjectItemID {
            get {
                return _ProjectItemID;
            }
            set {
                OnProjectItemIDChanging(value);
                ReportPropertyChanging("ProjectItemID");
                _ProjectItemID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ProjectItemID");
                OnProjectItemIDChanged();
            }
        }
        private long _ProjectItemID;
        partial void OnProjectItemIDChanging(long value);
        partial void OnProjectItemIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string URL {
            get {
                return _URL;
            }
            set {
                OnURLChanging(value);
                ReportPropertyChanging("URL");
                _URL = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("URL");
                OnURLChanged();
            }
        }
        private string _URL;
        partial void OnURLChanging(string value);
        partial void OnURLChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] OutputFormat {
            get {
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(_OutputFormat);
            }
            set {
                OnOutputFormatChanging(value);
                ReportPropertyChanging("OutputFormat");
                _OutputFormat = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("OutputFormat");
                OnOutputFormatChanged();
            }
        }
        private byte[] _OutputFormat;
        partial void OnOutputFormatChanging(byte[] value);
        partial void OnOutputFormatChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GUID {
            get {
                return this._GUID;
            }
            set {
                OnGUIDChanging(value);
                ReportPropertyChanging("GUID");
                this._GUID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("GUID");
                OnGUIDChanged();
            }
        }
        private string _GUID;
        partial void OnGUIDChanging(string value);
        partial void OnGUIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MD5Checksum {
            get {
                return _MD5Checksum;
            }
            set {
                OnMD5ChecksumChanging(value);
                ReportPropertyChanging("MD5Checksum");
                _MD5Checksum = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MD5Checksum");
                OnMD5ChecksumChanged();
            }
        }
        private string _MD5Checksum;
        partial void OnMD5ChecksumChanging(string value);
        partial void OnMD5ChecksumChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime CorrectedDate {
            get {
                return _CorrectedDate;
            }
            set {
                OnCorrectedDateChanging(value);
                ReportPropertyChanging("CorrectedDate");
                _CorrectedDate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CorrectedDate");
                OnCorrectedDateChanged();
            }
        }
        private global::System.DateTime _CorrectedDate;
        partial void OnCorrectedDateChanging(global::System.DateTime value);
        partial void OnCorrectedDateChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ImageStatus {
            get {
                return _ImageStatus;
            }
            set {
                OnImageStatusChanging(value);
                ReportPropertyChanging("ImageStatus");
                _ImageStatus = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ImageStatus");
                OnImageStatusChanged();
            }
        }
        private long _ImageStatus;
        partial void OnImageStatusChanging(long value);
        partial void OnImageStatusChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] CorrectionSettings {
            get {
                return global::System.Data.Objects.DataClasses.StructuralObject.GetValidValue(_CorrectionSettings);
            }
            set {
                OnCorrectionSettingsChanging(value);
                ReportPropertyChanging("CorrectionSettings");
                _CorrectionSettings = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CorrectionSettings");
                OnCorrectionSettingsChanged();
            }
        }
        private byte[] _CorrectionSettings;
        partial void OnCorrectionSettingsChanging(byte[] value);
        partial void OnCorrectionSettingsChanged();
        #endregion

        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_CorrectedImage_0", "ProjectItem")]
        public EFProjectItem ProjectItem {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_CorrectedImage_0", "ProjectItem").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_CorrectedImage_0", "ProjectItem").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<EFProjectItem> ProjectItemReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_CorrectedImage_0", "ProjectItem");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_CorrectedImage_0", "ProjectItem", value);
                }
            }
        }
        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="OpticsProDBv7Model", Name="EFOriginalImage")]
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class EFOriginalImage : global::System.Data.Objects.DataClasses.EntityObject {
        #region Factory Method
        /// <summary>
        /// Create a new EFOriginalImage object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="uRL">Initial value of the URL property.</param>
        /// <param name="gUID">Initial value of the GUID property.</param>
        /// <param name="imageStatus">Initial value of the ImageStatus property.</param>
        public static EFOriginalImage CreateEFOriginalImage(long id, string uRL, string gUID, long imageStatus) {
            EFOriginalImage efOriginalImage = new EFOriginalImage();
            efOriginalImage.ID = id;
            efOriginalImage.URL = uRL;
            efOriginalImage.GUID = gUID;
            efOriginalImage.ImageStatus = imageStatus;
            return efOriginalImage;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ID {
            get {
                return _ID;
            }
            set {
                if (_ID != value) {
                    OnIDChanging(value);
                    ReportPropertyChanging("ID");
                    _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                    OnIDChanged();
                }
            }
        }
        private long _ID;
        partial void OnIDChanging(long value);
        partial void OnIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string URL {
            get {
                return _URL;
            }
            set {
                OnURLChanging(value);
                ReportPropertyChanging("URL");
                _URL = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("URL");
                OnURLChanged();
            }
        }
        private string _URL;
        partial void OnURLChanging(string value);
        partial void OnURLChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GUID {
            get {
                return this._GUID;
            }
            set {
                OnGUIDChanging(value);
                ReportPropertyChanging("GUID");
                this._GUID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("GUID");
                OnGUIDChanged();
            }
        }
        private string _GUID;
        partial void OnGUIDChanging(string value);
        partial void OnGUIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MD5Checksum {
            get {
                return _MD5Checksum;
            }
            set {
                OnMD5ChecksumChanging(value);
                ReportPropertyChanging("MD5Checksum");
                _MD5Checksum = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("MD5Checksum");
                OnMD5ChecksumChanged();
            }
        }
        private string _MD5Checksum;
        partial void OnMD5ChecksumChanging(string value);
        partial void OnMD5ChecksumChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> ShotDate {
            get {
                return _ShotDate;
            }
            set {
                OnShotDateChanging(value);
                ReportPropertyChanging("ShotDate");
                _ShotDate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ShotDate");
                OnShotDateChanged();
            }
        }
        private Nullable<global::System.DateTime> _ShotDate;
        partial void OnShotDateChanging(Nullable<global::System.DateTime> value);
        partial void OnShotDateChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ImageStatus {
            get {
                return _ImageStatus;
            }
            set {
                OnImageStatusChanging(value);
                ReportPropertyChanging("ImageStatus");
                _ImageStatus = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ImageStatus");
                OnImageStatusChanged();
            }
        }
        private long _ImageStatus;
        partial void OnImageStatusChanging(long value);
        partial void OnImageStatusChanged();
        #endregion

        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_ProjectItem_1", "ProjectItem")]
        public global::System.Data.Objects.DataClasses.EntityCollection<EFProjectItem> ProjectItems {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFProjectItem>("OpticsProDBv7Model.FK_ProjectItem_1", "ProjectItem");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFProjectItem>("OpticsProDBv7Model.FK_ProjectItem_1", "ProjectItem", value);
                }
            }
        }
        #endregion

    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="OpticsProDBv7Model", Name="EFStack")]
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class EFStack : global::System.Data.Objects.DataClasses.EntityObject {
        #region Factory Method
        /// <summary>
        /// Create a new EFStack object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="masterProjectItemID">Initial value of the MasterProjectItemID property.</param>
        public static EFStack CreateEFStack(long id, long masterProjectItemID) {
            EFStack efStack = new EFStack();
            efStack.ID = id;
            efStack.MasterProjectItemID = masterProjectItemID;
            return efStack;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long ID {
            get {
                return _ID;
            }
            set {
                if (_ID != value) {
                    OnIDChanging(value);
                    ReportPropertyChanging("ID");
                    _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                    OnIDChanged();
                }
            }
        }
        private long _ID;
        partial void OnIDChanging(long value);
        partial void OnIDChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long MasterProjectItemID {
            get {
                return _MasterProjectItemID;
            }
            set {
                OnMasterProjectItemIDChanging(value);
                ReportPropertyChanging("MasterProjectItemID");
                _MasterProjectItemID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("MasterProjectItemID");
                OnMasterProjectItemIDChanged();
            }
        }
        private long _MasterProjectItemID;
        partial void OnMasterProjectItemIDChanging(long value);
        partial void OnMasterProjectItemIDChanged();
        #endregion

        #region Navigation Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_Stack_0", "ProjectItem")]
        public EFProjectItem MasterProjectItem {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_Stack_0", "ProjectItem").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_Stack_0", "ProjectItem").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<EFProjectItem> MasterProjectItemReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_Stack_0", "ProjectItem");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<EFProjectItem>("OpticsProDBv7Model.FK_Stack_0", "ProjectItem", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("OpticsProDBv7Model", "FK_ProjectItem_01", "ProjectItem")]
        public global::System.Data.Objects.DataClasses.EntityCollection<EFProjectItem> ProjectItems {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EFProjectItem>("OpticsProDBv7Model.FK_ProjectItem_01", "ProjectItem");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EFProjectItem>("OpticsProDBv7Model.FK_ProjectItem_01", "ProjectItem", value);
                }
            }
        }
        #endregion

    }

    #endregion
    
}
