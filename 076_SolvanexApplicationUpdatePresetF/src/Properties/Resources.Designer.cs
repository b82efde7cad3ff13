namespace Solvanex.ApplicationUpdate.PresetFoldersUpdate.Properties {
    /// <summary>
    ///   Names of the shipped reference preset folders, one set per language (Resources.resx is
    ///   English, the language of the package).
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.ApplicationUpdate.PresetFoldersUpdate.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string Atmospheres {
            get {
                return ResourceManager.GetString("Atmospheres", resourceCulture);
            }
        }

        internal static string BlackAndWhite {
            get {
                return ResourceManager.GetString("BlackAndWhite", resourceCulture);
            }
        }

        internal static string FilmPackDesignerBW {
            get {
                return ResourceManager.GetString("FilmPackDesignerBW", resourceCulture);
            }
        }

        internal static string FilmPackDesignerColor {
            get {
                return ResourceManager.GetString("FilmPackDesignerColor", resourceCulture);
            }
        }

        internal static string HighDynamicRange {
            get {
                return ResourceManager.GetString("HighDynamicRange", resourceCulture);
            }
        }

        internal static string PortraitAndLandscape {
            get {
                return ResourceManager.GetString("PortraitAndLandscape", resourceCulture);
            }
        }

        internal static string SceneModes {
            get {
                return ResourceManager.GetString("SceneModes", resourceCulture);
            }
        }

        internal static string Smartphones {
            get {
                return ResourceManager.GetString("Smartphones", resourceCulture);
            }
        }
    }
}
