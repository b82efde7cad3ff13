using System;
using System.Diagnostics;

using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Solvanex.Correction.Vignetting.Properties {
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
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
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dop.Correction.Vignetting.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentCulture du thread actuel pour toutes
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
        ///   Recherche une chaîne localisée semblable à Clipping.
        /// </summary>
        public static string Clipping {
            get {
                return ResourceManager.GetString("Clipping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Auto.
        /// </summary>
        public static string Dop_Correction_Vignetting_VignettingTypeEnum_Auto {
            get {
                return ResourceManager.GetString("Dop.Correction.Vignetting.VignettingTypeEnum.Auto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Manual.
        /// </summary>
        public static string Dop_Correction_Vignetting_VignettingTypeEnum_Manual {
            get {
                return ResourceManager.GetString("Dop.Correction.Vignetting.VignettingTypeEnum.Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Intensity.
        /// </summary>
        public static string Intensity {
            get {
                return ResourceManager.GetString("Intensity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mid-field.
        /// </summary>
        public static string MidField {
            get {
                return ResourceManager.GetString("MidField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Correct &lt;Italic&gt;left-over&lt;/Italic&gt; vignetting, i.e. natural light-falloff.
        ///
        ///VIGNETTING INTENSITY:
        ///  Used to set to which extent vignetting falloff should be corrected. Higher intensity brightens the corners, while lower intensity darkens them.
        ///
        ///VIGNETTING CLIPPING:
        ///  Used to set up a bordering area, which should not be corrected for vignetting. Higher clipping applies to smaller border area (red square), going all the way next to the corners, should you set it to its maximum. Lower clipping applies to larger area (green square).
        ///
        ///VIGNETTING MIDFIELD INTENSITY:
        ///  [reste de la chaîne tronqué].
        /// </summary>
        public static string VignettingHelp {
            get {
                return ResourceManager.GetString("VignettingHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vignetting Correction.
        /// </summary>
        public static string VignettingLabel {
            get {
                return ResourceManager.GetString("VignettingLabel", resourceCulture);
            }
        }
    }
}
