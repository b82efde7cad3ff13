namespace LandeZa.OpticsPro.Database.EF
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="OpticsProDBv7Model", Name="EFRAWImage")]
    [global::System.Serializable()]
    public class EFRAWImage : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new EFRAWImage object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="uRL">Initial value of the URL property.</param>
        /// <param name="gUID">Initial value of the GUID property.</param>
        /// <param name="imageStatus">Initial value of the ImageStatus property.</param>
        public static EFRAWImage CreateEFRAWImage(global::System.Int64 id, global::System.String uRL, global::System.String gUID, global::System.Int64 imageStatus)
        {
            EFRAWImage efRAWImage = new EFRAWImage();
            efRAWImage.ID = id;
            efRAWImage.URL = uRL;
            efRAWImage.GUID = gUID;
            efRAWImage.ImageStatus = imageStatus;
            return efRAWImage;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false, EntityKeyProperty=true)]
        public global::System.Int64 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                if (_ID != value)
                {
                    this.ReportPropertyChanging("ID");
                    _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ID");
                }
            }
        }
        private global::System.Int64 _ID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false, EntityKeyProperty=true)]
        public global::System.String URL
        {
            get
            {
                return _URL;
            }
            set
            {
                if (_URL != value)
                {
                    this.ReportPropertyChanging("URL");
                    _URL = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("URL");
                }
            }
        }
        private global::System.String _URL;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false, EntityKeyProperty=true)]
        public global::System.String GUID
        {
            get
            {
                return _GUID;
            }
            set
            {
                if (_GUID != value)
                {
                    this.ReportPropertyChanging("GUID");
                    _GUID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("GUID");
                }
            }
        }
        private global::System.String _GUID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=true, EntityKeyProperty=false)]
        public global::System.String MD5Checksum
        {
            get
            {
                return _MD5Checksum;
            }
            set
            {
                this.ReportPropertyChanging("MD5Checksum");
                _MD5Checksum = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MD5Checksum");
            }
        }
        private global::System.String _MD5Checksum;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=true, EntityKeyProperty=false)]
        public global::System.Nullable<global::System.DateTime> ShotDate
        {
            get
            {
                return _ShotDate;
            }
            set
            {
                this.ReportPropertyChanging("ShotDate");
                _ShotDate = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ShotDate");
            }
        }
        private global::System.Nullable<global::System.DateTime> _ShotDate;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false, EntityKeyProperty=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ImageStatus
        {
            get
            {
                return _ImageStatus;
            }
            set
            {
                if (_ImageStatus != value)
                {
                    this.ReportPropertyChanging("ImageStatus");
                    _ImageStatus = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ImageStatus");
                }
            }
        }
        private global::System.Int64 _ImageStatus;
    
        #endregion

    }
}
