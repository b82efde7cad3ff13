/*
 * A window showing a Header and a Message with a don't-show-again checkbox, and an Ok button that
 * closes it with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.Process
{
    /// <summary>
    /// Interaction logic for EndProcessDialog.xaml
    /// </summary>
    public partial class EndProcessDialog : Window
    {
        public EndProcessDialog()
        {
            InitializeComponent();

            // DataContext is only set on Loaded, and Message and Header raise no change
            // notification, so callers must assign them before the window loads.
            Loaded += (s, e) => DataContext = this;
        }

        public String Message { get; set; }

        public String Header { get; set; }

        public bool DontShowAgain
        {
            // An indeterminate (null) checkbox state reads as false.
            get { return DontShowAgainCheckbox.IsChecked.HasValue && DontShowAgainCheckbox.IsChecked.Value; }
            set { DontShowAgainCheckbox.IsChecked = value; }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
