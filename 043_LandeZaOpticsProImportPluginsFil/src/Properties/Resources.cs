/*
 * Exposes localized strings embedded in this assembly as static properties, each of which looks up
 * the resource key with its own name through one shared ResourceManager. The manager is created on
 * the first read of ResourceManager, from the resource base name and this class's assembly, and is
 * then kept in a static field for all later lookups. Every lookup passes the static Culture value,
 * so setting Culture changes the language of every later read.
 */
namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources {
        
        /// <summary>
        /// Null until ResourceManager is first read; after that it holds the manager that every
        /// string property uses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, in which case GetString resolves strings for the current thread's UI
        /// culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// All members are static; the internal constructor stops code outside this assembly from
        /// creating instances.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The base name must match the embedded resources' manifest name. If it does not,
                // lookups throw MissingManifestResourceException instead of returning text.
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Only later reads are affected; strings that were already returned keep the language
            // they were read in.
            set {
                resourceCulture = value;
            }
        }

        public static string ContentLoading {
            get {
                // GetString falls back from the chosen culture to its parent cultures and then to
                // the neutral resources. It returns null only if none of them has the key.
                return ResourceManager.GetString("ContentLoading", resourceCulture);
            }
        }

        public static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }

        public static string Editing_CreateFolder {
            get {
                return ResourceManager.GetString("Editing_CreateFolder", resourceCulture);
            }
        }

        public static string Editing_NewFolderName {
            get {
                return ResourceManager.GetString("Editing_NewFolderName", resourceCulture);
            }
        }

        public static string Editing_RenameFolder {
            get {
                return ResourceManager.GetString("Editing_RenameFolder", resourceCulture);
            }
        }

        /// <summary>
        /// DopFolderListDescription shows this when a folder has no assets, and shows
        /// FilteredOutFolderMessage when filters hide every result.
        /// </summary>
        public static string EmptyFolderMessage {
            get {
                return ResourceManager.GetString("EmptyFolderMessage", resourceCulture);
            }
        }

        public static string EnableWindowsSearchCommandMessage {
            get {
                return ResourceManager.GetString("EnableWindowsSearchCommandMessage", resourceCulture);
            }
        }

        /// <summary>
        /// DisabledWindowsSearchUserHint.Execute passes these arguments with
        /// EnableWindowsSearchServiceCommand when it starts a process. A nonzero exit code makes it
        /// show WindowsSearchCannotBeEnabledMessage.
        /// </summary>
        public static string EnableWindowsSearchServiceArguments {
            get {
                return ResourceManager.GetString("EnableWindowsSearchServiceArguments", resourceCulture);
            }
        }

        /// <summary>
        /// This value is used as the executable to start, so it must name a program that Windows
        /// can run.
        /// </summary>
        public static string EnableWindowsSearchServiceCommand {
            get {
                return ResourceManager.GetString("EnableWindowsSearchServiceCommand", resourceCulture);
            }
        }

        public static string FilteredOutFolderMessage {
            get {
                return ResourceManager.GetString("FilteredOutFolderMessage", resourceCulture);
            }
        }


        public static string MenuEdit_Refresh {
            get {
                return ResourceManager.GetString("MenuEdit_Refresh", resourceCulture);
            }
        }

        public static string OpenInExplorer {
            get {
                return ResourceManager.GetString("OpenInExplorer", resourceCulture);
            }
        }

        public static string OpenWindowsSearchIndexingArguments {
            get {
                return ResourceManager.GetString("OpenWindowsSearchIndexingArguments", resourceCulture);
            }
        }

        public static string OpenWindowsSearchIndexingCommand {
            get {
                return ResourceManager.GetString("OpenWindowsSearchIndexingCommand", resourceCulture);
            }
        }

        public static string OpenWindowsSearchIndexingOptionsCommandMessage {
            get {
                return ResourceManager.GetString("OpenWindowsSearchIndexingOptionsCommandMessage", resourceCulture);
            }
        }

        public static string OpenWindowsSearchIndexingOptionsExplanationMessage {
            get {
                return ResourceManager.GetString("OpenWindowsSearchIndexingOptionsExplanationMessage", resourceCulture);
            }
        }

        public static string SampleImagesFolderNameTemplate {
            get {
                return ResourceManager.GetString("SampleImagesFolderNameTemplate", resourceCulture);
            }
        }

        public static string SearchResultNotConnected {
            get {
                return ResourceManager.GetString("SearchResultNotConnected", resourceCulture);
            }
        }

        /// <summary>
        /// This is shown in an error dialog sent through the messenger when the service-enabling
        /// process ends with a nonzero exit code.
        /// </summary>
        public static string WindowsSearchCannotBeEnabledMessage {
            get {
                return ResourceManager.GetString("WindowsSearchCannotBeEnabledMessage", resourceCulture);
            }
        }

        /// <summary>
        /// DisabledWindowsSearchUserHint shows this as its message, and
        /// EnableWindowsSearchCommandMessage as the text of its action.
        /// </summary>
        public static string WindowsSearchDisabledMessage {
            get {
                return ResourceManager.GetString("WindowsSearchDisabledMessage", resourceCulture);
            }
        }
    }
}
