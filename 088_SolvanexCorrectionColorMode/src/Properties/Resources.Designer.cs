namespace Solvanex.Correction.ColorMode.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres choses, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Correction.ColorMode.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Recherche une chaîne localisée semblable à 0ps (filtres), 0ps (mixage).
        /// </summary>
        public static string BlendPercentColorFilter {
            get {
                return ResourceManager.GetString("BlendPercentColorFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 0ps (virage), 0ps (mixage).
        /// </summary>
        public static string BlendPercentToning {
            get {
                return ResourceManager.GetString("BlendPercentToning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtres de couleur:.
        /// </summary>
        public static string ColorFilterLabel {
            get {
                return ResourceManager.GetString("ColorFilterLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Filtres:.
        /// </summary>
        public static string ColorFilters {
            get {
                return ResourceManager.GetString("ColorFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Contraste.
        /// </summary>
        public static string Contrast {
            get {
                return ResourceManager.GetString("Contrast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bleu.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Blue {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Blue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cyan très clair.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_BrightCyan {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.BrightCyan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange brillant.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_BrightOrange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.BrightOrange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Marron.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Brown {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Brown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ton froid.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_CoolTone {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.CoolTone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cyan.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Cyan {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Cyan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange foncé.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_DarkOrange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.DarkOrange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vert.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Green {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Green", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gris.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Grey {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Grey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gris clair.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_LightGrey {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.LightGrey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange clair.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_LightOrange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.LightOrange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Magenta.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Magenta {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Magenta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mauve.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Mauve {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Mauve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Orange.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Orange {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Orange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Original.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Original {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Original", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Violet pâle.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Pink {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Pink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Violet.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Purple {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Purple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bleu violacé.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_PurplishBlue {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.PurplishBlue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rouge.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Red {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Red", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ton chaud.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_WarmTone {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.WarmTone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jaune.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeFilter_Yellow {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeFilter.Yellow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Noir et blanc.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_BlackAndWhite {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.BlackAndWhite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Or sepia.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_Gold {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.Gold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fer.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_Iron {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.Iron", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Paysage sepia.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_Landscape {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.Landscape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Original.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_Original {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.Original", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Portrait sepia.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_Portrait {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.Portrait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélénium.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_Selenium {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.Selenium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sépia.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_Sepia {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.Sepia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sépia.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_SepiaFp {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.SepiaFp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sepia Or.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_SepiaGold {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.SepiaGold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Terre sepia.
        /// </summary>
        public static string Solvanex_Correction_ColorMode_ColorModeStyleLocalized_SepiaTerra {
            get {
                return ResourceManager.GetString("Solvanex.Correction.ColorMode.ColorModeStyleLocalized.SepiaTerra", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couleur.
        /// </summary>
        public static string ModuleDescription {
            get {
                return ResourceManager.GetString("ModuleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Saturation.
        /// </summary>
        public static string Saturation {
            get {
                return ResourceManager.GetString("Saturation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Styles numériques:.
        /// </summary>
        public static string Style {
            get {
                return ResourceManager.GetString("Style", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Styles numériques:.
        /// </summary>
        public static string StyleToningLabel {
            get {
                return ResourceManager.GetString("StyleToningLabel", resourceCulture);
            }
        }
    }
}
