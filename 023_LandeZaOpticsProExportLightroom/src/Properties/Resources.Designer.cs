namespace LandeZa.OpticsPro.Export.Lightroom.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // The first commit has no Resources.Designer.cs: written, as the resource generator writes it,
    // for the strings the plug-in reads (Resources.resx).
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LandeZa.OpticsPro.Export.Lightroom.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to Select the Adobe Lightroom program.
        /// </summary>
        public static string BrowseTitle {
            get {
                return ResourceManager.GetString("BrowseTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Programs (*.exe)|*.exe.
        /// </summary>
        public static string FilteredExtensions {
            get {
                return ResourceManager.GetString("FilteredExtensions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export.
        /// </summary>
        public static string ExportButton {
            get {
                return ResourceManager.GetString("ExportButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Install now.
        /// </summary>
        public static string InstallNow {
            get {
                return ResourceManager.GetString("InstallNow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Lightroom.
        /// </summary>
        public static string LightroomExport {
            get {
                return ResourceManager.GetString("LightroomExport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exporting to Lightroom needs this program's plug-in in Lightroom. Do you want to install it now?.
        /// </summary>
        public static string LightroomInstallContent {
            get {
                return ResourceManager.GetString("LightroomInstallContent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Lightroom plug-in.
        /// </summary>
        public static string LightroomInstallTitle {
            get {
                return ResourceManager.GetString("LightroomInstallTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        public static string LightroomPluginLanguageTransform {
            get {
                return ResourceManager.GetString("LightroomPluginLanguageTransform", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Lightroom version.
        /// </summary>
        public static string LightroomVersionLabel {
            get {
                return ResourceManager.GetString("LightroomVersionLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export to Lightroom.
        /// </summary>
        public static string LightroomWindowTitle {
            get {
                return ResourceManager.GetString("LightroomWindowTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Opens the exported images in Adobe Lightroom..
        /// </summary>
        public static string PluginDescription {
            get {
                return ResourceManager.GetString("PluginDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Adobe Lightroom.
        /// </summary>
        public static string PluginName {
            get {
                return ResourceManager.GetString("PluginName", resourceCulture);
            }
        }
    }
}
