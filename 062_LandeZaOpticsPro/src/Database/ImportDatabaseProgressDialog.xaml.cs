/*
 * Progress window that cannot be closed until a DialogResult has been set.
 */
using System.ComponentModel;
using Solvanex.UI.Controls;

namespace LandeZa.OpticsPro.Database {
    public partial class ImportDatabaseProgressDialog : DopWindow {
        public ImportDatabaseProgressDialog() {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            // Cancels any close attempt while DialogResult is still null.
            e.Cancel = this.DialogResult == null;
        }
    }
}
