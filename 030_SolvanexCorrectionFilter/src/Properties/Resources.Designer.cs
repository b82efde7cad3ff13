namespace Solvanex.Correction.Filter.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Correction.Filter.Properties.Resources", typeof(Resources).Assembly);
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
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bleu.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Blue {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Blue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cyan vif.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_BrightCyan {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.BrightCyan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange vif.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_BrightOrange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.BrightOrange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Brun.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Brown {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Brown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ton froid.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_CoolTone {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.CoolTone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cyan.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Cyan {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Cyan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange foncé.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_DarkOrange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.DarkOrange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vert.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Green {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Green", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gris.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Grey {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Grey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gris clair.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_LightGrey {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.LightGrey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange clair.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_LightOrange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.LightOrange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Magenta.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Magenta {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Magenta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Violet.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Mauve {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Mauve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Orange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Orange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Original.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Original {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Original", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rose.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Pink {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Pink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pourpre.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Purple {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Purple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bleu violet.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_PurplishBlue {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.PurplishBlue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rouge.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Red {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Red", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ton chaud.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_WarmTone {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.WarmTone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jaune.
        /// </summary>
        public static string Solvanex_Correction_Filter_ColorModeFilter_Yellow {
            get {
                return ResourceManager.GetString("Solvanex.Correction.Filter.ColorModeFilter.Yellow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Teinte image.
        /// </summary>
        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Permet de colorer l’image.
        ///
        ///Choisissez la teinte souhaitée et son intensité.
        ///Les teintes chaudes (orange, jaune, brune…) rendent l’image plus chaude quand les teintes
        ///froides (violette, bleue, cyan…) rendent l’image plus froide..
        /// </summary>
        public static string FilterHelp {
            get {
                return ResourceManager.GetString("FilterHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Intensité.
        /// </summary>
        public static string Intensity {
            get {
                return ResourceManager.GetString("Intensity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Teinte de l&apos;image.
        /// </summary>
        public static string RollupLabel {
            get {
                return ResourceManager.GetString("RollupLabel", resourceCulture);
            }
        }
    }
}
