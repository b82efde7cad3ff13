namespace Solvanex.Processing.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder.
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis exécutez de nouveau ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Retourne une instance ResourceManager utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dop.Processing.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Recherche une chaîne localisée semblable à Invalid of lack of ICC profile. An ICC profile must be selected..
        /// </summary>
        public static string InvalidIccProfileExport {
            get {
                return ResourceManager.GetString("InvalidIccProfileExport", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à The chosen file does not exist.
        /// </summary>
        public static string OutputSettingsErrorFileNotFound {
            get {
                return ResourceManager.GetString("OutputSettingsErrorFileNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à The suffix contains a character not supported in file names..
        /// </summary>
        public static string OutputSettingsErrorInvalidCharInSuffix {
            get {
                return ResourceManager.GetString("OutputSettingsErrorInvalidCharInSuffix", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à The path does not exist or the file name contains an invalid character..
        /// </summary>
        public static string OutputSettingsErrorInvalidPathOrFileName {
            get {
                return ResourceManager.GetString("OutputSettingsErrorInvalidPathOrFileName", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Allow Resampling.
        /// </summary>
        public static string Process_Export_AllowResampling {
            get {
                return ResourceManager.GetString("Process_Export_AllowResampling", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Destination.
        /// </summary>
        public static string Process_Export_Destination {
            get {
                return ResourceManager.GetString("Process_Export_Destination", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à File Name Suffix.
        /// </summary>
        public static string Process_Export_FilenameSuffix {
            get {
                return ResourceManager.GetString("Process_Export_FilenameSuffix", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Format.
        /// </summary>
        public static string Process_Export_Format {
            get {
                return ResourceManager.GetString("Process_Export_Format", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à ICC Profile.
        /// </summary>
        public static string Process_Export_ICCProfile {
            get {
                return ResourceManager.GetString("Process_Export_ICCProfile", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remove &quot;This image is too noisy&quot; message with X-Trans RAW files processed offline..
        /// </summary>
        public static string Process_Export_ICCProfile_DNGTooltip {
            get {
                return ResourceManager.GetString("Process_Export_ICCProfile_DNGTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Interpolation.
        /// </summary>
        public static string Process_Export_Interpolation {
            get {
                return ResourceManager.GetString("Process_Export_Interpolation", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à JPEG Quality.
        /// </summary>
        public static string Process_Export_JPEG_Quality {
            get {
                return ResourceManager.GetString("Process_Export_JPEG_Quality", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il est le plus souvent souhaitable de permettre le sous échantillonnage ou de faire une interpolation au-delà que de réduire l&apos;image au-délà du seuil de 20% du plus grand côté de l&apos;image..
        /// </summary>
        public static string Process_Export_LargestSize {
            get {
                return ResourceManager.GetString("Process_Export_LargestSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Path.
        /// </summary>
        public static string Process_Export_Path {
            get {
                return ResourceManager.GetString("Process_Export_Path", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dossier source qui contient le[s] fichier[s] à traiter. Il peut également être défini sur la feuille correction..
        /// </summary>
        public static string Process_Export_Path_Tooltip {
            get {
                return ResourceManager.GetString("Process_Export_Path_Tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remove Exif data.
        /// </summary>
        public static string Process_Export_RemoveExif {
            get {
                return ResourceManager.GetString("Process_Export_RemoveExif", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Resolution.
        /// </summary>
        public static string Process_Export_Resolution {
            get {
                return ResourceManager.GetString("Process_Export_Resolution", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Select {0}.
        /// </summary>
        public static string RetrieveFolder {
            get {
                return ResourceManager.GetString("RetrieveFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Watermark.
        /// </summary>
        public static string Watermark {
            get {
                return ResourceManager.GetString("Watermark", resourceCulture);
            }
        }
    }
}
