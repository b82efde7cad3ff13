namespace Solvanex.Correction.EdgeDefects.Properties {
    /// <summary>
    ///   Classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Retourne l'instance de ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Correction.EdgeDefects.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Applytoning {
            get {
                return ResourceManager.GetString("Applytoning", resourceCulture);
            }
        }
        
        public static string BottomPositionTooltip {
            get {
                return ResourceManager.GetString("BottomPositionTooltip", resourceCulture);
            }
        }
        
        public static string Defect {
            get {
                return ResourceManager.GetString("Defect", resourceCulture);
            }
        }
        
        public static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak1 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak1", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak2 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak2", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak3 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak3", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak4 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak4", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak5 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak5", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak6 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak6", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak7 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak7", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_ColorLeak8 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.ColorLeak8", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_WhiteLeak1 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.WhiteLeak1", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_WhiteLeak2 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.WhiteLeak2", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_WhiteLeak3 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.WhiteLeak3", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_WhiteLeak4 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.WhiteLeak4", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_WhiteLeak5 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.WhiteLeak5", resourceCulture);
            }
        }
        
        public static string Solvanex_Correction_EdgeDefects_EdgeDefectType_WhiteLeak6 {
            get {
                return ResourceManager.GetString("Solvanex.Correction.EdgeDefects.EdgeDefectType.WhiteLeak6", resourceCulture);
            }
        }
        
        public static string EdgeDefectsHelp {
            get {
                return ResourceManager.GetString("EdgeDefectsHelp", resourceCulture);
            }
        }
        
        public static string Intensity {
            get {
                return ResourceManager.GetString("Intensity", resourceCulture);
            }
        }
        
        public static string LeftPositionTooltip {
            get {
                return ResourceManager.GetString("LeftPositionTooltip", resourceCulture);
            }
        }
        
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        public static string Randomize {
            get {
                return ResourceManager.GetString("Randomize", resourceCulture);
            }
        }
        
        public static string RandomPositionTooltip {
            get {
                return ResourceManager.GetString("RandomPositionTooltip", resourceCulture);
            }
        }
        
        public static string RightPositionTooltip {
            get {
                return ResourceManager.GetString("RightPositionTooltip", resourceCulture);
            }
        }
        
        public static string TopPositionTooltip {
            get {
                return ResourceManager.GetString("TopPositionTooltip", resourceCulture);
            }
        }
    }
}
