namespace LandeZa.OpticsPro.Properties {
    
    
    /// <summary>
    /// The program's settings (user.config): every setting the program's classes read, with its
    /// default. Written for the callers (no designer file was in the tree).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }


        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AuthorizeToCollectData {
            get {
                return ((bool)(this["AuthorizeToCollectData"]));
            }
            set {
                this["AuthorizeToCollectData"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoApplySceneModePresets {
            get {
                return ((bool)(this["AutoApplySceneModePresets"]));
            }
            set {
                this["AutoApplySceneModePresets"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoDownloadCAF {
            get {
                return ((bool)(this["AutoDownloadCAF"]));
            }
            set {
                this["AutoDownloadCAF"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BackgroundThumbnailsProcessingEnabled {
            get {
                return ((bool)(this["BackgroundThumbnailsProcessingEnabled"]));
            }
        }

        /// <summary>The cache folder the user chose (empty: the program's default, see CacheService).</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CacheLocationPath {
            get {
                return ((string)(this["CacheLocationPath"]));
            }
            set {
                this["CacheLocationPath"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int CachePreviewItemsInMemory32 {
            get {
                return ((int)(this["CachePreviewItemsInMemory32"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public int CachePreviewItemsInMemory64 {
            get {
                return ((int)(this["CachePreviewItemsInMemory64"]));
            }
        }

        /// <summary>The cache size in bytes (1 GiB by default).</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1073741824")]
        public ulong CacheSize {
            get {
                return ((ulong)(this["CacheSize"]));
            }
            set {
                this["CacheSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DatabaseFile {
            get {
                return ((string)(this["DatabaseFile"]));
            }
            set {
                this["DatabaseFile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DatabaseFolder {
            get {
                return ((string)(this["DatabaseFolder"]));
            }
            set {
                this["DatabaseFolder"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultRAWPresetPath {
            get {
                return ((string)(this["DefaultRAWPresetPath"]));
            }
            set {
                this["DefaultRAWPresetPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultRGBPresetPath {
            get {
                return ((string)(this["DefaultRGBPresetPath"]));
            }
            set {
                this["DefaultRGBPresetPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EmptyFeedbackPushRequired {
            get {
                return ((bool)(this["EmptyFeedbackPushRequired"]));
            }
            set {
                this["EmptyFeedbackPushRequired"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableWpfStylusSupport {
            get {
                return ((bool)(this["EnableWpfStylusSupport"]));
            }
            set {
                this["EnableWpfStylusSupport"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FinetuneInfoOn {
            get {
                return ((bool)(this["FinetuneInfoOn"]));
            }
            set {
                this["FinetuneInfoOn"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstStepAssistantEnable {
            get {
                return ((bool)(this["FirstStepAssistantEnable"]));
            }
            set {
                this["FirstStepAssistantEnable"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int FirstStepAssistantEnableTopics {
            get {
                return ((int)(this["FirstStepAssistantEnableTopics"]));
            }
            set {
                this["FirstStepAssistantEnableTopics"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ForcePrimeOnSuperRAW {
            get {
                return ((bool)(this["ForcePrimeOnSuperRAW"]));
            }
            set {
                this["ForcePrimeOnSuperRAW"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection FS_Filters {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["FS_Filters"]));
            }
            set {
                this["FS_Filters"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FSFloating {
            get {
                return ((bool)(this["FSFloating"]));
            }
            set {
                this["FSFloating"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ascending")]
        public global::System.ComponentModel.ListSortDirection FSSortDirection {
            get {
                return ((global::System.ComponentModel.ListSortDirection)(this["FSSortDirection"]));
            }
            set {
                this["FSSortDirection"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FSSorter {
            get {
                return ((string)(this["FSSorter"]));
            }
            set {
                this["FSSorter"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0,0,0,0")]
        public global::System.Windows.Rect FSWindowRect {
            get {
                return ((global::System.Windows.Rect)(this["FSWindowRect"]));
            }
            set {
                this["FSWindowRect"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsSystemWorkspace {
            get {
                return ((bool)(this["IsSystemWorkspace"]));
            }
            set {
                this["IsSystemWorkspace"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDir_CreatePresetFromSettings {
            get {
                return ((string)(this["LastDir_CreatePresetFromSettings"]));
            }
            set {
                this["LastDir_CreatePresetFromSettings"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDir_DestFolderOutputSetting {
            get {
                return ((string)(this["LastDir_DestFolderOutputSetting"]));
            }
            set {
                this["LastDir_DestFolderOutputSetting"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDir_ICCProfileOutputSetting {
            get {
                return ((string)(this["LastDir_ICCProfileOutputSetting"]));
            }
            set {
                this["LastDir_ICCProfileOutputSetting"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDir_PresetImportExport {
            get {
                return ((string)(this["LastDir_PresetImportExport"]));
            }
            set {
                this["LastDir_PresetImportExport"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDir_ReviewOpenWith {
            get {
                return ((string)(this["LastDir_ReviewOpenWith"]));
            }
            set {
                this["LastDir_ReviewOpenWith"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedEmbeddedExport {
            get {
                return ((string)(this["LastUsedEmbeddedExport"]));
            }
            set {
                this["LastUsedEmbeddedExport"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_DS")]
        public string OutputSettingForDS {
            get {
                return ((string)(this["OutputSettingForDS"]));
            }
            set {
                this["OutputSettingForDS"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OutputSettingForRaw {
            get {
                return ((string)(this["OutputSettingForRaw"]));
            }
            set {
                this["OutputSettingForRaw"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_LZ")]
        public string OutputSettingForRGB {
            get {
                return ((string)(this["OutputSettingForRGB"]));
            }
            set {
                this["OutputSettingForRGB"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OutputSettingIsVisible {
            get {
                return ((bool)(this["OutputSettingIsVisible"]));
            }
            set {
                this["OutputSettingIsVisible"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OutputSettings {
            get {
                return ((string)(this["OutputSettings"]));
            }
            set {
                this["OutputSettings"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PrefsAskAgainForModuleDialogBox {
            get {
                return ((bool)(this["PrefsAskAgainForModuleDialogBox"]));
            }
            set {
                this["PrefsAskAgainForModuleDialogBox"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PrefsAskAgainForPostProcessDialogBox {
            get {
                return ((bool)(this["PrefsAskAgainForPostProcessDialogBox"]));
            }
            set {
                this["PrefsAskAgainForPostProcessDialogBox"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PrefsAskAgainForStopDialogBox {
            get {
                return ((bool)(this["PrefsAskAgainForStopDialogBox"]));
            }
            set {
                this["PrefsAskAgainForStopDialogBox"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PrefsAutoUpdate {
            get {
                return ((bool)(this["PrefsAutoUpdate"]));
            }
            set {
                this["PrefsAutoUpdate"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrefsForceOpenCLAcceleration {
            get {
                return ((bool)(this["PrefsForceOpenCLAcceleration"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PrefsGPUAcceleration {
            get {
                return ((bool)(this["PrefsGPUAcceleration"]));
            }
            set {
                this["PrefsGPUAcceleration"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public double PrefsGridSize {
            get {
                return ((double)(this["PrefsGridSize"]));
            }
            set {
                this["PrefsGridSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrefsICCDisplay {
            get {
                return ((int)(this["PrefsICCDisplay"]));
            }
            set {
                this["PrefsICCDisplay"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string PrefsLanguage {
            get {
                return ((string)(this["PrefsLanguage"]));
            }
            set {
                this["PrefsLanguage"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PrefsOpenCLAcceleration {
            get {
                return ((bool)(this["PrefsOpenCLAcceleration"]));
            }
            set {
                this["PrefsOpenCLAcceleration"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PrefsPreserveXMPSidecar {
            get {
                return ((bool)(this["PrefsPreserveXMPSidecar"]));
            }
            set {
                this["PrefsPreserveXMPSidecar"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int PrefsShowThumbnailDelete {
            get {
                return ((int)(this["PrefsShowThumbnailDelete"]));
            }
            set {
                this["PrefsShowThumbnailDelete"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrefsShowThumbnailLandezaModule {
            get {
                return ((int)(this["PrefsShowThumbnailLandezaModule"]));
            }
            set {
                this["PrefsShowThumbnailLandezaModule"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrefsShowThumbnailName {
            get {
                return ((int)(this["PrefsShowThumbnailName"]));
            }
            set {
                this["PrefsShowThumbnailName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int PrefsShowThumbnailRotation {
            get {
                return ((int)(this["PrefsShowThumbnailRotation"]));
            }
            set {
                this["PrefsShowThumbnailRotation"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrefsShowThumbnailStars {
            get {
                return ((int)(this["PrefsShowThumbnailStars"]));
            }
            set {
                this["PrefsShowThumbnailStars"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrefsShowThumbnailState {
            get {
                return ((int)(this["PrefsShowThumbnailState"]));
            }
            set {
                this["PrefsShowThumbnailState"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PrefsShowThumbnailYNP {
            get {
                return ((int)(this["PrefsShowThumbnailYNP"]));
            }
            set {
                this["PrefsShowThumbnailYNP"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PreviewCacheProcessingPriority {
            get {
                return ((int)(this["PreviewCacheProcessingPriority"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProcessingTaskbarNotificationEnabled {
            get {
                return ((bool)(this["ProcessingTaskbarNotificationEnabled"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProcessPreviewCache {
            get {
                return ((bool)(this["ProcessPreviewCache"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ThumbnailBackgroundProcessingPriority {
            get {
                return ((int)(this["ThumbnailBackgroundProcessingPriority"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("256, 256")]
        public global::System.Drawing.Size ThumbnailBoundingSize64 {
            get {
                return ((global::System.Drawing.Size)(this["ThumbnailBoundingSize64"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public uint ThumbnailLowPriorityThreadCount {
            get {
                return ((uint)(this["ThumbnailLowPriorityThreadCount"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int ThumbnailProcessingPriority {
            get {
                return ((int)(this["ThumbnailProcessingPriority"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("160")]
        public double UserDefaultFilmStripHeight {
            get {
                return ((double)(this["UserDefaultFilmStripHeight"]));
            }
            set {
                this["UserDefaultFilmStripHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserDefaultPreset {
            get {
                return ((string)(this["UserDefaultPreset"]));
            }
            set {
                this["UserDefaultPreset"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("64")]
        public double UserDefaultThumbnailSizeForProcess {
            get {
                return ((double)(this["UserDefaultThumbnailSizeForProcess"]));
            }
            set {
                this["UserDefaultThumbnailSizeForProcess"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NoiseReductionLowScalePreviewEnabled {
            get {
                return ((bool)(this["NoiseReductionLowScalePreviewEnabled"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseScreennailInQuickPreview {
            get {
                return ((bool)(this["UseScreennailInQuickPreview"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF808080")]
        public global::System.Windows.Media.Color ViewerBackgroundColor {
            get {
                return ((global::System.Windows.Media.Color)(this["ViewerBackgroundColor"]));
            }
            set {
                this["ViewerBackgroundColor"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int VisualPresetBackgroundProcessingPriority {
            get {
                return ((int)(this["VisualPresetBackgroundProcessingPriority"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        public int VisualPresetCacheSize {
            get {
                return ((int)(this["VisualPresetCacheSize"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int VisualPresetColumnCount {
            get {
                return ((int)(this["VisualPresetColumnCount"]));
            }
            set {
                this["VisualPresetColumnCount"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VisualPresetGroupSettings {
            get {
                return ((string)(this["VisualPresetGroupSettings"]));
            }
            set {
                this["VisualPresetGroupSettings"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.8")]
        public double VisualPresetHeightPercent {
            get {
                return ((double)(this["VisualPresetHeightPercent"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("QuickPreview")]
        public global::PelveNex.CorrectionEngine.Interfaces.Agent.TargetMode VisualPresetProcessingMode32 {
            get {
                return ((global::PelveNex.CorrectionEngine.Interfaces.Agent.TargetMode)(this["VisualPresetProcessingMode32"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Preview")]
        public global::PelveNex.CorrectionEngine.Interfaces.Agent.TargetMode VisualPresetProcessingMode64 {
            get {
                return ((global::PelveNex.CorrectionEngine.Interfaces.Agent.TargetMode)(this["VisualPresetProcessingMode64"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.8")]
        public double VisualPresetWidthPercent {
            get {
                return ((double)(this["VisualPresetWidthPercent"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool WelcomeScreen_ShowAtStartup {
            get {
                return ((bool)(this["WelcomeScreen_ShowAtStartup"]));
            }
            set {
                this["WelcomeScreen_ShowAtStartup"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WorkspaceFile {
            get {
                return ((string)(this["WorkspaceFile"]));
            }
            set {
                this["WorkspaceFile"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/CheckForUpdates/CheckForUpdates.asmx")]
        public string WSCheckForUpdatesUrl {
            get {
                return ((string)(this["WSCheckForUpdatesUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/Stat/Stat.asmx")]
        public string WSStatisticsUrl {
            get {
                return ((string)(this["WSStatisticsUrl"]));
            }
        }
    }
}
