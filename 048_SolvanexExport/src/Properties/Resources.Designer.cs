//------------------------------------------------------------------------------
// Written for the strings the export view models read (the first commit has neither this
// designer file nor its .resx); same shape as a generated strongly-typed resource class.
//------------------------------------------------------------------------------

namespace Solvanex.Export.Properties {
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Export.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Do you want to cancel this export?.
        /// </summary>
        internal static string ExportCancellingContent {
            get {
                return ResourceManager.GetString("ExportCancellingContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel export.
        /// </summary>
        internal static string ExportCancellingTitle {
            get {
                return ResourceManager.GetString("ExportCancellingTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide {0} error.
        /// </summary>
        internal static string Hide_Export_Error {
            get {
                return ResourceManager.GetString("Hide_Export_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide {0} errors.
        /// </summary>
        internal static string Hide_Export_Errors {
            get {
                return ResourceManager.GetString("Hide_Export_Errors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting....
        /// </summary>
        internal static string ProcessProgress_Waiting {
            get {
                return ResourceManager.GetString("ProcessProgress_Waiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show {0} error.
        /// </summary>
        internal static string Show_Export_Error {
            get {
                return ResourceManager.GetString("Show_Export_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show {0} errors.
        /// </summary>
        internal static string Show_Export_Errors {
            get {
                return ResourceManager.GetString("Show_Export_Errors", resourceCulture);
            }
        }
    }
}
