using System.Windows;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI
{
    using System;

    /// <summary>
    /// Interaction logic for ModuleDialogBox.xaml
    /// </summary>
    public partial class LandeZaModuleDialogBox
    {
        // The private instance members.
        private string missingModuleLabel = "Missing modules label";
        private string ambiguousModuleLabel = "Ambiguous modules label";

        public LandeZaModuleDialogBox(int numberOfModuleToDownload, int numberOfAmbiguousModules)
        {
            // Bindings resolve against the window itself, so the label properties must be set
            // before InitializeComponent reads them; the setters raise no change notification.
            DataContext = this;
            MissingModuleLabel = String.Format(LandeZa.OpticsPro.Properties.Resources.BoxLandeZaModuleFormatForMissing, numberOfModuleToDownload);
            AmbiguousModuleLabel = String.Format(LandeZa.OpticsPro.Properties.Resources.BoxLandeZaModuleFormatForAmbiguous, numberOfAmbiguousModules);
            InitializeComponent();
        }

        public string MissingModuleLabel
        {
            get { return this.missingModuleLabel; }
            private set { this.missingModuleLabel = value; }
        }

        public string AmbiguousModuleLabel {
            get { return this.ambiguousModuleLabel; }
            private set { this.ambiguousModuleLabel = value; }
        }

        #region dialog handling

        /// <summary>
        /// Inverted view of the stored "ask again" preference: ticking the box stores false. The
        /// value is written straight into settings and only persisted when the window closes.
        /// </summary>
        public bool DontAskAgain {
            get { return !Settings.Default.PrefsAskAgainForModuleDialogBox; }
            set { Settings.Default.PrefsAskAgainForModuleDialogBox = !value; }
        }

        /// <summary>
        /// Perform the desired "OK" action.
        /// </summary>
        /// <param name="sender"> Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Set the Dialog results
            DialogResult = true;
        }

        /// <summary>
        /// Perform the desired "Cancel" action.
        /// </summary>
        /// <param name="sender"> Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            // Set the Dialog results
            DialogResult = false;
        }

        /// <summary>
        /// Settings are saved after every close, whether OK, Cancel or the title bar ended the
        /// dialog, so the checkbox choice sticks either way.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Settings.Default.Save();
        }

        #endregion
    }
}
