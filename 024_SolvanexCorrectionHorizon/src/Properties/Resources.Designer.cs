namespace Solvanex.Correction.Horizon.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode')")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((Solvanex.Correction.Horizon.Properties.Resources.resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solvanex.Correction.Horizon.Properties.Resources", typeof(Resources).Assembly);
                    Solvanex.Correction.Horizon.Properties.Resources.resourceMan = temp;
                }
                return Solvanex.Correction.Horizon.Properties.Resources.resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return Solvanex.Correction.Horizon.Properties.Resources.resourceCulture;
            }
            set
            {
                Solvanex.Correction.Horizon.Properties.Resources.resourceCulture = value;
            }
        }

        public static string Horizon
        {
            get
            {
                return Solvanex.Correction.Horizon.Properties.Resources.ResourceManager.GetString("Horizon", resourceCulture);
            }
        }

        public static string HorizonHelp
        {
            get
            {
                return Solvanex.Correction.Horizon.Properties.Resources.ResourceManager.GetString("HorizonHelp", resourceCulture);
            }
        }

        public static string HorizonHelpTip
        {
            get
            {
                return Solvanex.Correction.Horizon.Properties.Resources.ResourceManager.GetString("HorizonHelpTip", resourceCulture);
            }
        }

        public static string MenuHorizon
        {
            get
            {
                return Solvanex.Correction.Horizon.Properties.Resources.ResourceManager.GetString("MenuHorizon", resourceCulture);
            }
        }

        public static string PaletteName
        {
            get
            {
                return Solvanex.Correction.Horizon.Properties.Resources.ResourceManager.GetString("PaletteName", resourceCulture);
            }
        }

        public static string Tool
        {
            get
            {
                return Solvanex.Correction.Horizon.Properties.Resources.ResourceManager.GetString("Tool", resourceCulture);
            }
        }
    }
}
