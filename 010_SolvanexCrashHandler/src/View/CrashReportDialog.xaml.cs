/*
 * Code-behind for the crash report window. Its DataContext is the view model it is given, and its
 * handlers open the saved report, copy the user id and close the dialog.
 */
namespace Solvanex.CrashHandler.View
{
    using System.Windows;

    using Solvanex.CrashHandler.Viewmodel;

    using PelveNex.Extensibility;

    using LandeZa.OpticsPro.DopCommon;

    using Solvanex.UI.Controls;

    public partial class CrashReportDialog : DopWindow
    {
        public CrashReportDialog(IExtension vm)
        {
            this.InitializeComponent();
            this.DataContext = vm;
        }

        /// <summary>
        /// Does nothing unless the DataContext is a CrashReportViewModel, and opens the zip only
        /// when Save returns true.
        /// </summary>
        private void OpenFile(object sender, RoutedEventArgs e)
        {
            CrashReportViewModel viewmodel = this.DataContext as CrashReportViewModel;

            if (viewmodel != null && viewmodel.Save())
            {
                ProcessHelper.TryStart(viewmodel.ZipFileLocation);
            }
        }

        private void UserIdHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // Copies whatever text the MachineId element shows.
            Clipboard.SetText(this.MachineId.Text);
        }

        private void LandeZaSupportLinkClick(object sender, RoutedEventArgs e)
        {
            ProcessHelper.TryStart(Solvanex.CrashHandler.Properties.Resources.SupportContactLink);
        }

        private void OnSend(object sender, RoutedEventArgs e)
        {
            // A true DialogResult lets the code that opened the dialog tell Send apart from
            // closing it.
            this.DialogResult = true;
            this.Close();
        }
    }
}
