namespace Solvanex.Correction.HSL.Properties {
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
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification="La propriété a déjà été découverte")]
        internal Resources() {
        }
        /// <summary>
        ///   Retourne l'instance de ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Correction.HSL.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Recherche une chaîne localisée semblable à As Shot.
        /// </summary>
        public static string AsShot {
            get {
                return ResourceManager.GetString("AsShot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Channel.
        /// </summary>
        public static string Channel {
            get {
                return ResourceManager.GetString("Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à All.
        /// </summary>
        public static string Solvanex_Correction_HSL_ViewModel_HSLViewModel_Channel_All {
            get {
                return ResourceManager.GetString("Solvanex.Correction.HSL.ViewModel.HSLViewModel.Channel.All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Blues.
        /// </summary>
        public static string Solvanex_Correction_HSL_ViewModel_HSLViewModel_Channel_Blue {
            get {
                return ResourceManager.GetString("Solvanex.Correction.HSL.ViewModel.HSLViewModel.Channel.Blue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cyans.
        /// </summary>
        public static string Solvanex_Correction_HSL_ViewModel_HSLViewModel_Channel_Cyan {
            get {
                return ResourceManager.GetString("Solvanex.Correction.HSL.ViewModel.HSLViewModel.Channel.Cyan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Greens.
        /// </summary>
        public static string Solvanex_Correction_HSL_ViewModel_HSLViewModel_Channel_Green {
            get {
                return ResourceManager.GetString("Solvanex.Correction.HSL.ViewModel.HSLViewModel.Channel.Green", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Magentas.
        /// </summary>
        public static string Solvanex_Correction_HSL_ViewModel_HSLViewModel_Channel_Magenta {
            get {
                return ResourceManager.GetString("Solvanex.Correction.HSL.ViewModel.HSLViewModel.Channel.Magenta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reds.
        /// </summary>
        public static string Solvanex_Correction_HSL_ViewModel_HSLViewModel_Channel_Red {
            get {
                return ResourceManager.GetString("Solvanex.Correction.HSL.ViewModel.HSLViewModel.Channel.Red", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Yellows.
        /// </summary>
        public static string Solvanex_Correction_HSL_ViewModel_HSLViewModel_Channel_Yellow {
            get {
                return ResourceManager.GetString("Solvanex.Correction.HSL.ViewModel.HSLViewModel.Channel.Yellow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Hue, Saturation and Luminance.
        /// </summary>
        public static string HSL {
            get {
                return ResourceManager.GetString("HSL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à HSL&#xD;
        ///correction is mainly used for fine-tuning the color correction after &#xD;
        ///the use of a film-simulation rendering..
        /// </summary>
        public static string HSLHelp {
            get {
                return ResourceManager.GetString("HSLHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Hue.
        /// </summary>
        public static string Hue {
            get {
                return ResourceManager.GetString("Hue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Luminance.
        /// </summary>
        public static string Luminance {
            get {
                return ResourceManager.GetString("Luminance", resourceCulture);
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
    }
}
