namespace Solvanex.Correction.ToneCurve.Properties {
    // Written for the strings this part reads (Resources.resx beside it); laid out as the
    // StronglyTypedResourceBuilder writes it.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Correction.ToneCurve.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to The tone curve maps the input tones to output tones, for all channels together (RGB) or for the red, green and blue channels one by one.&lt;BR&gt;&lt;BR&gt;Click on the curve to add a point, drag a point to move it, right-click a point to remove it..
        /// </summary>
        internal static string ToneCurveHelp {
            get {
                return ResourceManager.GetString("ToneCurveHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tone curve.
        /// </summary>
        internal static string ToneCurveLabel {
            get {
                return ResourceManager.GetString("ToneCurveLabel", resourceCulture);
            }
        }
    }
}
