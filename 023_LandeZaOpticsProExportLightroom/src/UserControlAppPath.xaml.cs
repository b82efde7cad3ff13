using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using System.IO;
using LandeZa.OpticsPro.Export.Lightroom.Properties;

namespace LandeZa.OpticsPro.Export.Lightroom
{
    /// <summary>
    /// Form that asks for the path to Adobe Lightroom.
    /// This is a XAML file, so all the code is located in a partial class, in two seperate files.
    /// This is the first
    /// </summary>
    public partial class UserControlAppPath : System.Windows.Controls.UserControl, IWizardPage
    {
        private IExporter exporter;

        /// <summary>
        /// initialises the XAML form
        /// </summary>
        public UserControlAppPath(IExporter exporter)
        {
            InitializeComponent();
            this.exporter = exporter;
            xLRPath.Text = Properties.Settings.Default.AdobeLRPath;
            Loaded += UserControlAppPath_Loaded; 
        
        }

        public bool IsReady
        {
            // Checks only that a path was chosen. Whether the file still exists is checked later
            // by StartExportSession.
            get { return xLRPath.Text.Length > 0; }
        }

        private void UserControlAppPath_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs again once the page is shown, so the Next button reflects a path restored from
            // settings and the files already in the session.
            FormatSelectionChanged();
        }

        /// <summary>
        /// changes Adobe Lightroom path using openfilesdialog
        /// </summary>
        private void ChangeLRPath(object sender, RoutedEventArgs e)
        {
            string path = Properties.Settings.Default.AdobeLRPath;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = Properties.Resources.BrowseTitle;

            // Both hints are used only when they still exist on disk, so a moved or deleted
            // program file doesn't break the dialog.
            if (!string.IsNullOrEmpty(path))
            {
                if (File.Exists(path))
                {
                    fileDialog.FileName = path;
                }

                string dir = Path.GetDirectoryName(path);
                if(!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
                {
                    fileDialog.InitialDirectory = dir;
                }
            }
            fileDialog.Filter = Properties.Resources.FilteredExtensions;
            fileDialog.RestoreDirectory = true;
            fileDialog.Multiselect = false;
            // The path is saved and shown only when the user confirms. Cancelling leaves the old
            // path and the Next button as they were.
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                Properties.Settings.Default.AdobeLRPath = fileDialog.FileName;
                Properties.Settings.Default.Save();
                xLRPath.Text = fileDialog.FileName;
                FormatSelectionChanged();
            }
            
        }

        #region IWizardPage
        /// <summary>
        /// Called when "Back" button is clicked
        /// </summary>
        public bool BackButtonClicked()
        {
            return false;
        }

        /// <summary>
        /// Called when any of the controls on the panel are modified
        /// </summary>
        public void FormatSelectionChanged()
        {
            // Next stays disabled until a program path is set and the session holds at least one
            // file.
            exporter.WizardController.NextButtonEnabled = xLRPath.Text.Length > 0 && exporter.Session.Files.Count > 0;
        }
        #endregion
    }
}
