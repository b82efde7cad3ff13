/*
 * A confirmation window that binds to itself. It shows a resource message built from the Ok and
 * Resume labels and a don't-ask-again option kept in user settings. Ok sets DialogResult to true,
 * Resume sets it to false, and the settings are saved when the window closes.
 */
using System.Windows;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Interaction logic for PostProcessDialogBox.xaml
    /// </summary>
    public partial class PostProcessDialogBox : Window
    {
        public PostProcessDialogBox()
        {
            // Set before InitializeComponent, so the markup's bindings find Message and
            // DontAskAgain from the start.
            DataContext = this;
            InitializeComponent();
        }

        public string Message
        {
            get
            {
                return string.Format(Properties.Resources.ProcessingStopHeader, Properties.Resources.Ok, Properties.Resources.Resume);
            }
        }

        public bool DontAskAgain
        {
            get
            {
                // This is the inverse of the stored preference: checking the box stores false in
                // PrefsAskAgainForStopDialogBox.
                return !Settings.Default.PrefsAskAgainForStopDialogBox;
            }
            set
            {
                Settings.Default.PrefsAskAgainForStopDialogBox = !value;
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnResume(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            // Saving on close keeps the checkbox choice however the window was closed.
            Settings.Default.Save();
        }
    }
}
