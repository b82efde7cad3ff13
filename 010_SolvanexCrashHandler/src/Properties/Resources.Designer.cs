namespace Solvanex.CrashHandler.Properties
{
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dop.CrashHandler.Properties.Resources", typeof(Resources).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string CrashReportDialogComment
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogComment", resourceCulture);
            }
        }

        public static string CrashReportDialogCommentsTooltip
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogCommentsTooltip", resourceCulture);
            }
        }

        public static string CrashReportDialogContactSupportBegin
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogContactSupportBegin", resourceCulture);
            }
        }

        public static string CrashReportDialogContactSupportEnd
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogContactSupportEnd", resourceCulture);
            }
        }

        public static string CrashReportDialogCopy
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogCopy", resourceCulture);
            }
        }

        public static string CrashReportDialogDontSendReport
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogDontSendReport", resourceCulture);
            }
        }

        public static string CrashReportDialogEmail
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogEmail", resourceCulture);
            }
        }

        public static string CrashReportDialogEmailTooltip
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogEmailTooltip", resourceCulture);
            }
        }

        public static string CrashReportDialogExplanation
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogExplanation", resourceCulture);
            }
        }

        public static string CrashReportDialogSendReport
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogSendReport", resourceCulture);
            }
        }

        public static string CrashReportDialogSubTitle
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogSubTitle", resourceCulture);
            }
        }

        public static string CrashReportDialogSupportLink
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogSupportLink", resourceCulture);
            }
        }

        public static string CrashReportDialogUserIdLinkTooltip
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogUserIdLinkTooltip", resourceCulture);
            }
        }

        public static string CrashReportDialogViewReport
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogViewReport", resourceCulture);
            }
        }

        public static string CrashReportDialogViewReportTooltip
        {
            get
            {
                return ResourceManager.GetString("CrashReportDialogViewReportTooltip", resourceCulture);
            }
        }

        public static string DopCorProcessDescription
        {
            get
            {
                return ResourceManager.GetString("DopCorProcessDescription", resourceCulture);
            }
        }

        public static string OpticsProProcessDescription
        {
            get
            {
                return ResourceManager.GetString("OpticsProProcessDescription", resourceCulture);
            }
        }

        public static string SupportContactLink
        {
            get
            {
                return ResourceManager.GetString("SupportContactLink", resourceCulture);
            }
        }

        public static string XmlReportTemplate
        {
            get
            {
                return ResourceManager.GetString("XmlReportTemplate", resourceCulture);
            }
        }
    }
}
