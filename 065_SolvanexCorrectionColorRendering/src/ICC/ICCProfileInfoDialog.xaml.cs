/*
 * Dialog that asks which reference an ICC profile is based on and keeps the choice in ICCProfile.
 */
using System.Windows;
using Solvanex.UI.Controls;

namespace Solvanex.Correction.ColorRendering.ICC
{
    public partial class ICCProfileInfoDialog : DopWindow
    {
        public IccProfileReference ICCProfile
		{
			get;
			private set;
		}

		public ICCProfileInfoDialog ()
		{
			InitializeComponent ();
		}

		private void OnCancel (object sender, RoutedEventArgs e)
		{
            DialogResult = false;
			Close();
		}

		private void OnOk (object sender, RoutedEventArgs e)
		{
            DialogResult = true;
			// If the linear raw button is unchecked or indeterminate, the realistic reference is
			// chosen.
			ICCProfile = ((RadioRawLin.IsChecked.HasValue && RadioRawLin.IsChecked.Value)? IccProfileReference.BasedOnLinearRawReference : IccProfileReference.BasedOnLandeZaRealisticReference);
		}
    }
}
