namespace Solvanex.Correction.Watermark.Properties {
    
    /// <summary>
    /// The strings the watermark control reads (the first commit holds no designer file for them),
    /// in Properties/Resources.resx.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Correction.Watermark.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   The label of the browse button while no watermark image is chosen.
        /// </summary>
        internal static string DefaultBrowseLabel {
            get {
                return ResourceManager.GetString("DefaultBrowseLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The file filter of the watermark image dialog.
        /// </summary>
        internal static string BrowseFilter {
            get {
                return ResourceManager.GetString("BrowseFilter", resourceCulture);
            }
        }
    }
}
