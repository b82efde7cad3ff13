/*
 * Modal dialog in which the user states whether a chosen ICC profile was built on the linear RAW
 * or the realistic color space; the caller reads IccProfile after OK.
 */
using System.Windows;

namespace Solvanex.Correction.ColorRendering.ICCProfile
{
    /// <summary>
    /// Interaction logic for ICCProfileInfoDialog.xaml
    /// </summary>
    public partial class ICCProfileInfoDialog : System.Windows.Window
    {
        public ICCProfileInfoDialog()
        {
            InitializeComponent();
        }

        public ICCProfileReference IccProfile { get; private set; }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it, so OnOk needs no
            // Close call.
            this.DialogResult = true;
            this.IccProfile = this.RadioRawLin.IsChecked.Value ? ICCProfileReference.BasedOnLinearRawReference : ICCProfileReference.BasedOnLandeZaRealisticReference;
        }
    }
}
