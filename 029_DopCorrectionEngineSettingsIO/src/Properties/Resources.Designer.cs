namespace DopCorrectionEngine.Settings.IO.Properties {
    /// <summary>
    ///   Texts of the preset and sidecar services (Resources.resx is English; the no-correction
    ///   preset's storage name is read from it with the "en" culture).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DopCorrectionEngine.Settings.IO.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Display name of the preset that holds no correction (the invariant English text is its storage name).
        /// </summary>
        internal static string NoCorrectionDisplayName {
            get {
                return ResourceManager.GetString("NoCorrectionDisplayName", resourceCulture);
            }
        }

        /// <summary>
        ///   Shown after an interactive export that wrote more than one sidecar; {0} is the count.
        /// </summary>
        internal static string XSidecarFilesCreated {
            get {
                return ResourceManager.GetString("XSidecarFilesCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Shown after an interactive export that wrote one sidecar (or none without a failure).
        /// </summary>
        internal static string OneSidecarFileCreated {
            get {
                return ResourceManager.GetString("OneSidecarFileCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Shown after an interactive export whose last save failed.
        /// </summary>
        internal static string ZeroSidecarFilesCreated {
            get {
                return ResourceManager.GetString("ZeroSidecarFilesCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Shown after an interactive import that found no sidecar.
        /// </summary>
        internal static string NoSidecarFileLoaded {
            get {
                return ResourceManager.GetString("NoSidecarFileLoaded", resourceCulture);
            }
        }

        /// <summary>
        ///   Shown after an interactive import that loaded one sidecar.
        /// </summary>
        internal static string OneSidecarFileLoaded {
            get {
                return ResourceManager.GetString("OneSidecarFileLoaded", resourceCulture);
            }
        }

        /// <summary>
        ///   Shown after an interactive import that loaded several sidecars; {0} is the count.
        /// </summary>
        internal static string XSidecarFilesLoaded {
            get {
                return ResourceManager.GetString("XSidecarFilesLoaded", resourceCulture);
            }
        }

        /// <summary>
        ///   First line of the overwrite prompt; {0} is the sidecar file name.
        /// </summary>
        internal static string TheSidecarFileAlreadyExists {
            get {
                return ResourceManager.GetString("TheSidecarFileAlreadyExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Second line of the overwrite prompt.
        /// </summary>
        internal static string WouldYouLikeToReplaceIt {
            get {
                return ResourceManager.GetString("WouldYouLikeToReplaceIt", resourceCulture);
            }
        }

        /// <summary>
        ///   Start of the overwrite prompt's title, followed by the main window title.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
