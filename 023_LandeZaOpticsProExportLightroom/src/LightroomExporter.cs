using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Export.Lightroom.Properties;
using System.IO;
using IWshRuntimeLibrary;
using System.Diagnostics;
using PelveNex.Extensibility;

using File = System.IO.File;


namespace LandeZa.OpticsPro.Export.Lightroom
{
    /// <summary>
    /// Plugin entry point
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LightroomExporter : IExporter
    {
        #region Members
        #region Internal
        // Contains all files to be exported
        protected ExportSession session;

        // Buttons controller
        private WizardPageController wizController;

        // Export gui - WPF which contains the wizard pages
        private Wizard exportGui;

        // Temporary path for shortcuts files
        private string tempItemsPath = "";

        // Plugin icon
        private BitmapSource icon;
        #endregion
        #region Events
        // Fired to update progress bar
        public event ExportFileProgressChangedEventHandler FileExportProgressChanged;
        #endregion
        #endregion

        #region Interface
        /// <summary>
        /// Plugin name, Displayed in the plugin management dialog, and used to find the plugin from the settings
        /// Chosen by the developer, but the name cannot be modified by the user
        /// </summary>
        public string Name
        {
            get { return Resources.PluginName; }
        }

        /// <summary>
        /// Uniquely identifies the plugin. Always has the form : "[companyName.][namespace.]Class"
        /// </summary>
        public string PluginKey
        {
            // A fixed key, independent of the localized Name, so it keeps identifying the plugin
            // whatever the language.
            get { return "LightroomExport.LightroomExporter"; }
        }

        /// <summary>
        /// Corresponds to the coordinate of the plugin in the exporter's list.
        /// 0 is the first position, and values increase to the bottom
        /// </summary>
        public int PluginOrder
        {
            get { return 0; }
        }

        /// <summary>
        /// True: The default page is displayed after file exports
        /// false: A plugin defined page is shown
        /// </summary>
        public bool ShowFinishPage
        {
            get { return true; }
        }

        /// <summary>
        /// Description of the plugin, shown in plugin management dialog
        /// Chosen by the developer, but the description cannot be modified by the use
        /// </summary>
        public string Description
        {
            get { return Resources.PluginDescription; }
        }

        /// <summary>
        /// Allows to display a caption on the "export" button.
        /// can be null
        /// </summary>
        public string LastPageExportCaption
        {
            get { return null; }
        }

        /// <summary>
        /// Allows you to create your own filter for settings (See IExportSettings)
        /// By returning null, no settings will be filtered.
        /// </summary>
        public Predicate<object> GetFilterOutputs()
        {
            return null;
        }
        #endregion

        #region ISharedModule Members
        /// <summary>
        /// Not implemented by this plugin.
        /// </summary>
        public bool CheckForUpdate()
        {
            // This always throws, so callers must not rely on update checks from this plugin.
            throw new System.Exception("The method or operation is not implemented.");
        }
        #endregion

        #region IExporter Members

        /// <summary>
        /// Perform here all the checks to know if everything is alright to start the backup process
        /// This plugin is shared, which means that the same instance can be used multiple times. 
        /// Therefore, the Initialize/Cleanup cycle is called everytime the plugin is used.
        /// </summary>
        public bool Initialize()
        {
            bool status = true;
            try
            {
                // The folder name is fixed, so every run reuses the same folder. Shortcuts left by
                // an earlier run are deleted here, so the catalogue application only ever sees
                // this export's pictures.
                tempItemsPath = Path.Combine(Path.GetTempPath(), "OPLRTempFolder");
                if (Directory.Exists(tempItemsPath))
                {
                    Directory.Delete(tempItemsPath, true);
                }
                Directory.CreateDirectory(tempItemsPath);
            }
            catch (IOException)
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Clean here all what has to be cleaned after.
        /// For the details of the initialize cleanup cycle, see Initialize() ;
        /// </summary>
        public void Cleanup()
        {
            // The wizard is dropped so that the next Initialize/Cleanup cycle of this shared
            // instance builds a fresh page from the current settings.
            if(exportGui!=null)
            {
                //empties the list
                exportGui.Clear();
                exportGui = null;
            }
        }

        /// <summary>
        /// Returns true if program is ready to export
        /// </summary>
        public bool IsReadyToExport()
        {
            // Depends only on Initialize having created the temp folder. It is false if that
            // failed or the folder was removed since.
            return Directory.Exists(tempItemsPath);
        }

        /// <summary>
        /// Called at the beginning of the export process : means that the user asked to begin export, 
        /// and can't do change his mind anymore
        /// </summary>
        public bool StartExportSession()
        {
            bool result = false;

            // An empty saved path fails here without touching the file system.
            if (Settings.Default.AdobeLRPath.Length > 0)
            {
                result = File.Exists(Settings.Default.AdobeLRPath);
            }

            return result;
        }

        /// <summary>
        /// Called at the end of the export process: either the export has been entirely done, or the user wants to cancel it
        /// </summary>
        public void EndExportSession()
        {
            try
            {
                // The folder path is quoted so that spaces in the temp path reach the program as
                // one argument. This runs even when the export was cancelled. Any failure to start
                // the program is swallowed, so ending the session never throws.
                Process.Start(Settings.Default.AdobeLRPath, string.Format("\"{0}\"", tempItemsPath));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called when preparing is needed.
        /// </summary>
        public bool PrepareFileExport(ExportedFile fileInfo)
        {
            // A file that no longer exists on disk is refused here, before a shortcut is made for
            // it.
            return File.Exists(fileInfo.Path);
        }


        /// <summary>
        /// The method where files are exported (Where export should actually happen)
        /// </summary>
        public ExportResult ExportFile(ExportedFile fileInfo)
        {
            WshShell shell = new WshShellClass();
            // The shortcut takes the exported file's name plus ".lnk". When that shortcut already
            // exists, a number is added to the name so each exported file keeps its own shortcut.
            string shortcutFileName = Path.Combine(tempItemsPath, fileInfo.Name + ".lnk");
            int suffix = 1;
            while (File.Exists(shortcutFileName))
            {
                shortcutFileName = Path.Combine(tempItemsPath, string.Format("{0} ({1}).lnk", fileInfo.Name, suffix++));
            }

            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(shortcutFileName);
            // Style 1 opens the target in a normal window.
            shortcut.WindowStyle = 1;
            shortcut.TargetPath = fileInfo.Path;
            shortcut.Save();
            // Success is reported whenever Save returns. Whether the target can be opened is
            // checked earlier, in PrepareFileExport.
            return ExportResult.Success;
        }

        /// <summary>
        /// This function is called after each file has been exported with ExportFile.
        /// </summary>
        public void FinishFileExport(ExportedFile fileInfo)
        {

        }
        #endregion

        #region Properties And Constructors
        /// <summary>
        /// Called in order to get the GUI of the plugin. 
        /// The wizard is a custom class handling all the Xaml files and handles the buttons
        /// The wizard is actually a list of IWizardPages
        /// </summary>
        public Wizard ExportGUI
        {
            get
            {
                //The GUI is loaded the first time it is requested.
                if (exportGui == null)
                {
                    // The page gets this exporter so it can read Session and set
                    // WizardController.NextButtonEnabled.
                    exportGui = new Wizard();

                    //Adds a page that displays the Lightroom export path
                    UserControlAppPath pageAppPath = new UserControlAppPath(this);
                    exportGui.Add(pageAppPath);
                }

                return exportGui;
            }
        }


        /// <summary>
        /// An optional form that will be located in the About dialog box.
        /// </summary>
        public UserControl About
        {
            get { return null; }
        }

        /// <summary>
        /// Logo used on the screens for this plugin
        /// </summary>
        public BitmapSource Icon
        {
            get
            {
                if (icon == null)
                {
                    // A pack URI that loads the image from the LightroomExport assembly's
                    // resources. It is created once and cached.
                    Uri uri = new Uri("pack://application:,,,/LightroomExport;Component/Resources/logolr_2.png");
                    icon = new BitmapImage(uri);
                }
                return icon;
            }
        }

        /// <summary>
        /// Contains all files to be exported and options to be used in the exporting process
        /// </summary>
        public ExportSession Session
        {
            get
            {
                if (session == null)
                {
                    session = new ExportSession(this);
                }
                return session;
            }
        }

        /// <summary>
        /// Handles Next and Export buttons visibility, set by IWizardPage.FormatSelectionChanged through exporter.WizardController.NextButtonEnabled
        /// In this plugin, NextButtonEnabled depends on whether a Lightroom path is set and the session holds files
        /// </summary>
        public WizardPageController WizardController
        {
            get
            {
                if (wizController == null)
                {
                    wizController = new WizardPageController();
                }
                return wizController;
            }
        }

        /// <summary>
        /// Indicates if the plugin manages display of progress for each single file.
        /// If set to true, then an item of the progress bar is created for each file.
        /// </summary>
        public bool ReportsSingleFileExportProgress
        {
            get { return false; }
        }
        #endregion
    }


}
