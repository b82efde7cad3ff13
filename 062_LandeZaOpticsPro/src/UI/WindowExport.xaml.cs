/*
 * Modal window that hosts an exporter's UI in xHost. SetExporter must be called before showing,
 * because Exporter, AskClose and both close handlers read it. When the window closes during a
 * running export, the user must confirm: Yes cancels the export session and closes, No keeps the
 * window open. After closing, the exporter's controls are detached from their grids, the exporter
 * is cleaned up and the host references are cleared.
 */
namespace LandeZa.OpticsPro.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using LandeZa.OpticsPro.Export;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Properties;

    using PelveNex.UI;
    using Solvanex.UI.DialogBox;

    /// <summary>
    /// Interaction logic for WindowExport.xaml
    /// </summary>
    public partial class WindowExport : Window
    {
        public WindowExport()
        {
            this.InitializeComponent();
            // The host keeps this window so it can refer back to it.
            this.xHost.ParentWindow = this;
            this.Closing += this.WindowExport_Closing;
            this.Closed += this.WindowExport_Closed;
        }

        public bool Blocking { get; private set; }

        public IExporter Exporter
        {
            get
            {
                return this.xHost.Exporter;
            }
        }

        public IEnumerable<IDopItem> ItemsToExport { get; set; }

        public bool AskClose()
        {
            bool res = false;
            if (this.Exporter.Session.Status == ExportStatus.Running)
            {
                // Blocking is true while the question is shown, and the previous value is restored
                // afterwards.
                bool lastBlocking = this.Blocking;
                this.Blocking = true;
                res = LandeZaMessageBox.Show(
                          Properties.Resources.ExportCancelFormat(this.Exporter.Name),
                          this.Exporter.Name,
                          LandeZaMessageBoxButton.YesNo,
                          LandeZaMessageBoxImage.Question,
                          LandeZaMessageBoxResult.Yes,
                          LandeZaMessageBoxResult.No,
                          false) == LandeZaMessageBoxResult.Yes;

                this.Blocking = lastBlocking;
            }

            // False means either that the user answered No or that no export is running.
            return res;
        }

        public void SetExporter(IExporter exporter)
        {
            this.xHost.Exporter = exporter;
            this.Title = Properties.Resources.ExportWithFormat(exporter.Name);
            this.Icon = exporter.Icon;
        }

        private void WindowExport_Closed(object sender, EventArgs e)
        {
            // A WPF element can have only one logical parent, so each control is removed from its
            // Grid so it can be placed again later.
            foreach (UserControl gui in this.Exporter.ExportGUI)
            {
                var parentGrid = gui.Parent as Grid;
                if (parentGrid != null)
                {
                    parentGrid.Children.Remove(gui);
                }
            }

            // Cleanup runs while the host still holds the exporter, and only afterwards are the
            // references cleared.
            this.xHost.Exporter.Cleanup();
            this.xHost.Exporter = null;
            this.xHost.ParentWindow = null;
        }

        private void WindowExport_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            // When no export is running, AskClose also returns false; the switch below resets
            // Cancel for that case.
            if (!AskClose())
            {
                e.Cancel = true;
            }

            switch (this.Exporter.Session.Status)
            {
                case ExportStatus.Running:

                    if (!e.Cancel)
                    {
                        // Runs only after the user confirmed, so the export stops and the window
                        // closes.
                        this.Exporter.Session.CancelExport();
                    }

                    break;
                default:
                    // Any status other than Running always lets the window close, undoing the
                    // Cancel set above.
                    e.Cancel = false;
                    break;
            }
        }
    }
}
