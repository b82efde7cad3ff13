using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Solvanex.Correction.Distortion.Properties
{
    /// <summary>
    /// Strongly-typed resource class for looking up localized strings.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Dop.Correction.Distortion.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the current thread's culture for resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Correction
        {
            get { return ResourceManager.GetString("Correction", resourceCulture); }
        }

        public static string DistortionActive
        {
            get { return ResourceManager.GetString("DistortionActive", resourceCulture); }
        }

        public static string DistortionHelp
        {
            get { return ResourceManager.GetString("DistortionHelp", resourceCulture); }
        }

        public static string DistortionIntensity
        {
            get { return ResourceManager.GetString("DistortionIntensity", resourceCulture); }
        }

        public static string DistortionKeepRatio
        {
            get { return ResourceManager.GetString("DistortionKeepRatio", resourceCulture); }
        }

        public static string DistortionType
        {
            get { return ResourceManager.GetString("DistortionType", resourceCulture); }
        }

        public static string DistortionTypeAuto
        {
            get { return ResourceManager.GetString("DistortionTypeAuto", resourceCulture); }
        }

        public static string Dop_Correction_Distortion_DistortionType_Barrel
        {
            get { return ResourceManager.GetString("Dop.Correction.Distortion.DistortionType.Barrel", resourceCulture); }
        }

        public static string Dop_Correction_Distortion_DistortionType_Fisheye
        {
            get { return ResourceManager.GetString("Dop.Correction.Distortion.DistortionType.Fisheye", resourceCulture); }
        }

        public static string Dop_Correction_Distortion_DistortionType_Pincushion
        {
            get { return ResourceManager.GetString("Dop.Correction.Distortion.DistortionType.Pincushion", resourceCulture); }
        }

        public static string Dop_Correction_Distortion_ViewModel_DistortionViewModel_SwitchDistortionType_Auto
        {
            get { return ResourceManager.GetString("Dop.Correction.Distortion.ViewModel.DistortionViewModel.SwitchDistortionType.Auto", resourceCulture); }
        }

        public static string Dop_Correction_Distortion_ViewModel_DistortionViewModel_SwitchDistortionType_Manual
        {
            get { return ResourceManager.GetString("Dop.Correction.Distortion.ViewModel.DistortionViewModel.SwitchDistortionType.Manual", resourceCulture); }
        }

        public static string Intensity
        {
            get { return ResourceManager.GetString("Intensity", resourceCulture); }
        }

        public static string KeepRatio
        {
            get { return ResourceManager.GetString("KeepRatio", resourceCulture); }
        }

        public static string RollupLabel
        {
            get { return ResourceManager.GetString("RollupLabel", resourceCulture); }
        }
    }
}
