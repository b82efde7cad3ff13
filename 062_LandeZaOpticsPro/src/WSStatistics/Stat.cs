namespace LandeZa.OpticsPro.WSStatistics {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.example/Stat")]
    public class FilmPackInfo {
        
        private int revisionField;
        
        private int fP_Lightroom_LaunchesField;
        
        private int fP_Photoshop_LaunchesField;
        
        private int fP_Aperture_LaunchesField;
        
        private int fP_Standalone_LaunchesField;
        
        private int fP_32bits_LaunchesField;
        
        private int fP_64bits_LaunchesField;
        
        private int fP_Lightroom_ProcessedField;
        
        private int fP_Photoshop_ProcessedField;
        
        private int fP_Aperture_ProcessedField;
        
        private int fP_Standalone_ProcessedField;
        
        private FilmPackInfoTop[] fP_Top_Color_RenderingsField;
        
        private FilmPackInfoTop[] fP_Top_GrainsField;
        
        private FilmPackInfoTop[] fP_Top_ToningsField;
        
        private FilmPackInfoTop[] fP_Top_FiltersField;
        
        private FilmPackInfoTop[] fP_Top_TexturesField;
        
        private FilmPackInfoTop[] fP_Top_DefectsField;
        
        private FilmPackInfoTop[] fP_Top_FramesField;
        
        private int fP_Color_NumberField;
        
        private int fP_Black_White_NumberField;
        
        private int fP_Batches_NumberField;
        
        private float fP_Average_Per_BatchField;

        private int fP_User_PresetsField;

        public int revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        public int FP_Lightroom_Launches {
            get {
                return this.fP_Lightroom_LaunchesField;
            }
            set {
                this.fP_Lightroom_LaunchesField = value;
            }
        }
        
        public int FP_Photoshop_Launches {
            get {
                return this.fP_Photoshop_LaunchesField;
            }
            set {
                this.fP_Photoshop_LaunchesField = value;
            }
        }
        
        public int FP_Aperture_Launches {
            get {
                return this.fP_Aperture_LaunchesField;
            }
            set {
                this.fP_Aperture_LaunchesField = value;
            }
        }
        
        public int FP_Standalone_Launches {
            get {
                return this.fP_Standalone_LaunchesField;
            }
            set {
                this.fP_Standalone_LaunchesField = value;
            }
        }
        
        public int FP_32bits_Launches {
            get {
                return this.fP_32bits_LaunchesField;
            }
            set {
                this.fP_32bits_LaunchesField = value;
            }
        }
        
        public int FP_64bits_Launches {
            get {
                return this.fP_64bits_LaunchesField;
            }
            set {
                this.fP_64bits_LaunchesField = value;
            }
        }
        
        public int FP_Lightroom_Processed {
            get {
                return this.fP_Lightroom_ProcessedField;
            }
            set {
                this.fP_Lightroom_ProcessedField = value;
            }
        }
        
        public int FP_Photoshop_Processed {
            get {
                return this.fP_Photoshop_ProcessedField;
            }
            set {
                this.fP_Photoshop_ProcessedField = value;
            }
        }
        
        public int FP_Aperture_Processed {
            get {
                return this.fP_Aperture_ProcessedField;
            }
            set {
                this.fP_Aperture_ProcessedField = value;
            }
        }
        
        public int FP_Standalone_Processed {
            get {
                return this.fP_Standalone_ProcessedField;
            }
            set {
                this.fP_Standalone_ProcessedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FilmPackInfoTop[] FP_Top_Color_Renderings {
            get {
                return this.fP_Top_Color_RenderingsField;
            }
            set {
                this.fP_Top_Color_RenderingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FilmPackInfoTop[] FP_Top_Grains {
            get {
                return this.fP_Top_GrainsField;
            }
            set {
                this.fP_Top_GrainsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FilmPackInfoTop[] FP_Top_Tonings {
            get {
                return this.fP_Top_ToningsField;
            }
            set {
                this.fP_Top_ToningsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FilmPackInfoTop[] FP_Top_Filters {
            get {
                return this.fP_Top_FiltersField;
            }
            set {
                this.fP_Top_FiltersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FilmPackInfoTop[] FP_Top_Textures {
            get {
                return this.fP_Top_TexturesField;
            }
            set {
                this.fP_Top_TexturesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FilmPackInfoTop[] FP_Top_Defects {
            get {
                return this.fP_Top_DefectsField;
            }
            set {
                this.fP_Top_DefectsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FilmPackInfoTop[] FP_Top_Frames {
            get {
                return this.fP_Top_FramesField;
            }
            set {
                this.fP_Top_FramesField = value;
            }
        }
        
        public int FP_Color_Number {
            get {
                return this.fP_Color_NumberField;
            }
            set {
                this.fP_Color_NumberField = value;
            }
        }
        
        public int FP_Black_White_Number {
            get {
                return this.fP_Black_White_NumberField;
            }
            set {
                this.fP_Black_White_NumberField = value;
            }
        }
        
        public int FP_Batches_Number {
            get {
                return this.fP_Batches_NumberField;
            }
            set {
                this.fP_Batches_NumberField = value;
            }
        }
        
        public float FP_Average_Per_Batch {
            get {
                return this.fP_Average_Per_BatchField;
            }
            set {
                this.fP_Average_Per_BatchField = value;
            }
        }
        
        public int FP_User_Presets {
            get {
                return this.fP_User_PresetsField;
            }
            set {
                this.fP_User_PresetsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.example/Stat")]
    public class OpticsProInfo {
        
        private int revisionField;
        
        private string dOP_LanguageField;
        
        private string[] dOP_Module_ListField;
        
        private int dOP_RAW_Image_CountField;
        
        private int dOP_RGB_Image_CountField;
        
        private int dOP_RAW_Processed_CountField;
        
        private int dOP_RGB_Processed_CountField;
        
        private int dOP_Project_CountField;
        
        private float dOP_Project_Size_AvgField;
        
        private int dOP_Virtual_Copy_CountField;
        
        private int dOP_Stack_CountField;
        
        private float dOP_Image_Output_AvgField;
        
        private int dOP_Launch_CountField;

        private int dOP_LR_Launch_CountField;
        
        private int dOP_FP1_ActivationField;
        
        private int dOP_FP2_ActivationField;
        
        private int dOP_FP3_ActivationField;
        
        private int dOP_FP4_ActivationField;
        
        private int dOP_OldLightingField;
        
        private int dOP_OldFPField;
        
        private int dOP_Crash_CountField;
        
        private int dOP_Freeze_CountField;
        
        private int dOP_DopCorCrash_CountField;

        public int revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        public string DOP_Language {
            get {
                return this.dOP_LanguageField;
            }
            set {
                this.dOP_LanguageField = value;
            }
        }
        
        public string[] DOP_Module_List {
            get {
                return this.dOP_Module_ListField;
            }
            set {
                this.dOP_Module_ListField = value;
            }
        }
        
        public int DOP_RAW_Image_Count {
            get {
                return this.dOP_RAW_Image_CountField;
            }
            set {
                this.dOP_RAW_Image_CountField = value;
            }
        }
        
        public int DOP_RGB_Image_Count {
            get {
                return this.dOP_RGB_Image_CountField;
            }
            set {
                this.dOP_RGB_Image_CountField = value;
            }
        }
        
        public int DOP_RAW_Processed_Count {
            get {
                return this.dOP_RAW_Processed_CountField;
            }
            set {
                this.dOP_RAW_Processed_CountField = value;
            }
        }
        
        public int DOP_RGB_Processed_Count {
            get {
                return this.dOP_RGB_Processed_CountField;
            }
            set {
                this.dOP_RGB_Processed_CountField = value;
            }
        }
        
        public int DOP_Project_Count {
            get {
                return this.dOP_Project_CountField;
            }
            set {
                this.dOP_Project_CountField = value;
            }
        }
        
        public float DOP_Project_Size_Avg {
            get {
                return this.dOP_Project_Size_AvgField;
            }
            set {
                this.dOP_Project_Size_AvgField = value;
            }
        }
        
        public int DOP_Virtual_Copy_Count {
            get {
                return this.dOP_Virtual_Copy_CountField;
            }
            set {
                this.dOP_Virtual_Copy_CountField = value;
            }
        }
        
        public int DOP_Stack_Count {
            get {
                return this.dOP_Stack_CountField;
            }
            set {
                this.dOP_Stack_CountField = value;
            }
        }
        
        public float DOP_Image_Output_Avg {
            get {
                return this.dOP_Image_Output_AvgField;
            }
            set {
                this.dOP_Image_Output_AvgField = value;
            }
        }
        
        public int DOP_Launch_Count {
            get {
                return this.dOP_Launch_CountField;
            }
            set {
                this.dOP_Launch_CountField = value;
            }
        }

        public int DOP_LR_Launch_Count {
            get {
                return this.dOP_LR_Launch_CountField;
            }
            set {
                this.dOP_LR_Launch_CountField = value;
            }
        }

        public int DOP_FP1_Activation {
            get {
                return this.dOP_FP1_ActivationField;
            }
            set {
                this.dOP_FP1_ActivationField = value;
            }
        }
        
        public int DOP_FP2_Activation {
            get {
                return this.dOP_FP2_ActivationField;
            }
            set {
                this.dOP_FP2_ActivationField = value;
            }
        }
        
        public int DOP_FP3_Activation {
            get {
                return this.dOP_FP3_ActivationField;
            }
            set {
                this.dOP_FP3_ActivationField = value;
            }
        }
        
        public int DOP_FP4_Activation {
            get {
                return this.dOP_FP4_ActivationField;
            }
            set {
                this.dOP_FP4_ActivationField = value;
            }
        }
        
        public int DOP_OldLighting {
            get {
                return this.dOP_OldLightingField;
            }
            set {
                this.dOP_OldLightingField = value;
            }
        }
        
        public int DOP_OldFP {
            get {
                return this.dOP_OldFPField;
            }
            set {
                this.dOP_OldFPField = value;
            }
        }
        
        public int DOP_Crash_Count {
            get {
                return this.dOP_Crash_CountField;
            }
            set {
                this.dOP_Crash_CountField = value;
            }
        }
        
        public int DOP_Freeze_Count {
            get {
                return this.dOP_Freeze_CountField;
            }
            set {
                this.dOP_Freeze_CountField = value;
            }
        }
        
        public int DOP_DopCorCrash_Count {
            get {
                return this.dOP_DopCorCrash_CountField;
            }
            set {
                this.dOP_DopCorCrash_CountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.example/Stat")]
    public class DisplayInfo {
        
        private int revisionField;
        
        private string sYS_Display_ModelField;
        
        private int sYS_Display_WidthField;
        
        private int sYS_Display_HeightField;
        
        private float sYS_Display_ResolutionField;

        public int revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        public string SYS_Display_Model {
            get {
                return this.sYS_Display_ModelField;
            }
            set {
                this.sYS_Display_ModelField = value;
            }
        }
        
        public int SYS_Display_Width {
            get {
                return this.sYS_Display_WidthField;
            }
            set {
                this.sYS_Display_WidthField = value;
            }
        }
        
        public int SYS_Display_Height {
            get {
                return this.sYS_Display_HeightField;
            }
            set {
                this.sYS_Display_HeightField = value;
            }
        }
        
        public float SYS_Display_Resolution {
            get {
                return this.sYS_Display_ResolutionField;
            }
            set {
                this.sYS_Display_ResolutionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.example/Stat")]
    public class GPUInfo {
        
        private int revisionField;
        
        private string sYS_GPU_ModelField;
        
        private string sYS_GPU_OpenCL_VersionField;
        
        private int sYS_GPU_MemoryField;
        
        private int sYS_GPU_PerfRankField;

        public int revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        public string SYS_GPU_Model {
            get {
                return this.sYS_GPU_ModelField;
            }
            set {
                this.sYS_GPU_ModelField = value;
            }
        }
        
        public string SYS_GPU_OpenCL_Version {
            get {
                return this.sYS_GPU_OpenCL_VersionField;
            }
            set {
                this.sYS_GPU_OpenCL_VersionField = value;
            }
        }
        
        public int SYS_GPU_Memory {
            get {
                return this.sYS_GPU_MemoryField;
            }
            set {
                this.sYS_GPU_MemoryField = value;
            }
        }
        
        public int SYS_GPU_PerfRank {
            get {
                return this.sYS_GPU_PerfRankField;
            }
            set {
                this.sYS_GPU_PerfRankField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://stat.example/Stat")]
    public class SystemInfo {
        
        private int revisionField;
        
        private string sYS_PlatformField;
        
        private string sYS_VersionField;
        
        private string sYS_ArchitectureField;
        
        private string sYS_LanguageField;
        
        private string sYS_CPU_ModelField;
        
        private float sYS_CPU_SpeedField;
        
        private int sYS_CPU_CountField;
        
        private int sYS_Memory_SizeField;
        
        private int sYS_Swap_SizeField;
        
        private bool sYS_OpenCL_AvailableField;
        
        private GPUInfo[] sYS_GPU_ListField;
        
        private DisplayInfo[] sYS_Display_ListField;

        public int revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
            }
        }
        
        public string SYS_Platform {
            get {
                return this.sYS_PlatformField;
            }
            set {
                this.sYS_PlatformField = value;
            }
        }
        
        public string SYS_Version {
            get {
                return this.sYS_VersionField;
            }
            set {
                this.sYS_VersionField = value;
            }
        }
        
        public string SYS_Architecture {
            get {
                return this.sYS_ArchitectureField;
            }
            set {
                this.sYS_ArchitectureField = value;
            }
        }
        
        public string SYS_Language {
            get {
                return this.sYS_LanguageField;
            }
            set {
                this.sYS_LanguageField = value;
            }
        }
        
        public string SYS_CPU_Model {
            get {
                return this.sYS_CPU_ModelField;
            }
            set {
                this.sYS_CPU_ModelField = value;
            }
        }
        
        public float SYS_CPU_Speed {
            get {
                return this.sYS_CPU_SpeedField;
            }
            set {
                this.sYS_CPU_SpeedField = value;
            }
        }
        
        public int SYS_CPU_Count {
            get {
                return this.sYS_CPU_CountField;
            }
            set {
                this.sYS_CPU_CountField = value;
            }
        }
        
        public int SYS_Memory_Size {
            get {
                return this.sYS_Memory_SizeField;
            }
            set {
                this.sYS_Memory_SizeField = value;
            }
        }
        
        public int SYS_Swap_Size {
            get {
                return this.sYS_Swap_SizeField;
            }
            set {
                this.sYS_Swap_SizeField = value;
            }
        }
        
        public bool SYS_OpenCL_Available {
            get {
                return this.sYS_OpenCL_AvailableField;
            }
            set {
                this.sYS_OpenCL_AvailableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public GPUInfo[] SYS_GPU_List {
            get {
                return this.sYS_GPU_ListField;
            }
            set {
                this.sYS_GPU_ListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DisplayInfo[] SYS_Display_List {
            get {
                return this.sYS_Display_ListField;
            }
            set {
                this.sYS_Display_ListField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SendOpticsProUserInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendOpticsProUserInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ErrorType Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ErrorType)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SendFilmPackUserInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendFilmPackUserInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ErrorType Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ErrorType)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SendFilmPackUserInfoV2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendFilmPackUserInfoV2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ErrorType Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ErrorType)(this.results[0]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SendPluginUserInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendPluginUserInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ErrorType Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ErrorType)(this.results[0]));
            }
        }
    }
}
