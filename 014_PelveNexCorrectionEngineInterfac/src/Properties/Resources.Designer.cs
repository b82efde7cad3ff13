namespace PelveNex.CorrectionEngine.Interfaces.Properties {
    /// <summary>
    ///   Classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne le ResourceManager en cache utilisé par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelveNex.CorrectionEngine.Interfaces.Properties.Resources", typeof(Resources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ICC OutputFormat file not read correctly: file does not exist of format is not valid.
        /// </summary>
        internal static string PelveNex_CorrectionEngine_Corrections_EngineStatusCode_ICCOutputFormatFileError {
            get {
                return ResourceManager.GetString("PelveNex.CorrectionEngine.Corrections.EngineStatusCode.ICCOutputFormatFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Internal error ({0}).
        /// </summary>
        internal static string PelveNex_CorrectionEngine_Corrections_EngineStatusCode_InternalError {
            get {
                return ResourceManager.GetString("PelveNex.CorrectionEngine.Corrections.EngineStatusCode.InternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invalid parameters ({0}).
        /// </summary>
        internal static string PelveNex_CorrectionEngine_Corrections_EngineStatusCode_InvalidParameterValueError {
            get {
                return ResourceManager.GetString("PelveNex.CorrectionEngine.Corrections.EngineStatusCode.InvalidParameterValueError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Watermark file not read correctly: file format not supported, file does not exists or incorrect geometry.
        /// </summary>
        internal static string PelveNex_CorrectionEngine_Corrections_EngineStatusCode_WatermarkFileError {
            get {
                return ResourceManager.GetString("PelveNex.CorrectionEngine.Corrections.EngineStatusCode.WatermarkFileError", resourceCulture);
            }
        }
    }
}
