/*
 * Gives static, typed access to the localized strings of the noise correction. Each string
 * property asks one shared ResourceManager for the entry whose key matches the property name,
 * using the culture held in Culture. The manager is created on first use from this class's
 * assembly and then reused. When Culture is left null, the ResourceManager uses the current UI
 * culture. A key missing from every culture makes GetString return null rather than throw.
 */
namespace Solvanex.Correction.Noise.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        /// <summary>
        /// Holds the lazily created manager; it stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// The culture override shared by every lookup; null means the thread's current UI culture
        /// decides.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        /// Lookup entry point for all the string properties below; it builds the manager on first
        /// access and returns the same instance afterwards.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The instance is built into a local and assigned afterwards, so a reader never
                // sees a partly constructed manager.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dop.Correction.Noise.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Changing this affects every later lookup through any property of the class, because they
        /// all pass resourceCulture.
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
        /// Every property from here on follows the same pattern: the property name is the resource
        /// key, looked up with the shared culture at each read, so no string is cached.
        /// </summary>
        public static string Chrominance {
            get {
                return ResourceManager.GetString("Chrominance", resourceCulture);
            }
        }
        
        public static string DeadPixels {
            get {
                return ResourceManager.GetString("DeadPixels", resourceCulture);
            }
        }
        
        public static string GreyEqualizer {
            get {
                return ResourceManager.GetString("GreyEqualizer", resourceCulture);
            }
        }
        
        public static string HighLabel {
            get {
                return ResourceManager.GetString("HighLabel", resourceCulture);
            }
        }
        
        public static string LowFreq {
            get {
                return ResourceManager.GetString("LowFreq", resourceCulture);
            }
        }
        
        public static string Luminance {
            get {
                return ResourceManager.GetString("Luminance", resourceCulture);
            }
        }
        
        public static string ManualRGBNoiseDescription {
            get {
                return ResourceManager.GetString("ManualRGBNoiseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The help texts for the manual RGB, RAW, RGB and multi-frame cases live under separate
        /// keys; RawNoiseHelpViewModel chooses between NoiseHelpSuperRAW and NoiseHelpRAW.
        /// </summary>
        public static string NoiseHelpManualRGB {
            get {
                return ResourceManager.GetString("NoiseHelpManualRGB", resourceCulture);
            }
        }
        
        public static string NoiseHelpRAW {
            get {
                return ResourceManager.GetString("NoiseHelpRAW", resourceCulture);
            }
        }
        
        public static string NoiseHelpRGB {
            get {
                return ResourceManager.GetString("NoiseHelpRGB", resourceCulture);
            }
        }
        
        public static string NoiseHelpSuperRAW {
            get {
                return ResourceManager.GetString("NoiseHelpSuperRAW", resourceCulture);
            }
        }
        
        /// <summary>
        /// The scale restriction message of the noise correction.
        /// </summary>
        public static string NoiseCorrection {
            get {
                return ResourceManager.GetString("NoiseCorrection", resourceCulture);
            }
        }
        
        public static string PrimeLabel {
            get {
                return ResourceManager.GetString("PrimeLabel", resourceCulture);
            }
        }
        
        public static string PrimeNotActivated {
            get {
                return ResourceManager.GetString("PrimeNotActivated", resourceCulture);
            }
        }
        
        public static string PrimeRGBToolTip {
            get {
                return ResourceManager.GetString("PrimeRGBToolTip", resourceCulture);
            }
        }
        
        public static string Quality {
            get {
                return ResourceManager.GetString("Quality", resourceCulture);
            }
        }
        
        public static string RawNoiseDescription {
            get {
                return ResourceManager.GetString("RawNoiseDescription", resourceCulture);
            }
        }
        
        public static string RGBNoiseDescription {
            get {
                return ResourceManager.GetString("RGBNoiseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two scale restriction tooltips are kept apart so the UI can explain each restricted
        /// case separately.
        /// </summary>
        public static string ScaleRestrictionToolTipPrime {
            get {
                return ResourceManager.GetString("ScaleRestrictionToolTipPrime", resourceCulture);
            }
        }
        
        public static string ScaleRestrictionToolTipSuperRaw {
            get {
                return ResourceManager.GetString("ScaleRestrictionToolTipSuperRaw", resourceCulture);
            }
        }
        
        public static string SuperRAWLabel {
            get {
                return ResourceManager.GetString("SuperRAWLabel", resourceCulture);
            }
        }
        
        public static string SuperRawNotActivatedToolTip {
            get {
                return ResourceManager.GetString("SuperRawNotActivatedToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The display name of the tool, read again from the manager at every access, so a change
        /// to Culture applies right away.
        /// </summary>
        public static string ToolName {
            get {
                return ResourceManager.GetString("ToolName", resourceCulture);
            }
        }
    }
}
