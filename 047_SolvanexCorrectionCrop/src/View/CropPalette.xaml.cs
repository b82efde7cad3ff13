using Solvanex.Correction.Common.View;
using Solvanex.Correction.Crop.ViewModel;
using PelveNex.Extensibility;
using System.Windows;
using System.Windows.Input;

namespace Solvanex.Correction.Crop.View
{
	/// <summary>
	/// Interaction logic for CropPalette.xaml
	/// </summary>
	internal partial class CropPalette : CorrectionPaletteBase<CropViewModel>
	{
		/// <summary>
		/// Static, so every palette shares it. It is resolved on the first Enter press, not when
		/// the type loads.
		/// </summary>
		private static readonly System.Lazy<LandeZa.OpticsPro.Interfaces.UI.IViewerFocusHandler> ViewerFocusHandler = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetLazyModule<LandeZa.OpticsPro.Interfaces.UI.IViewerFocusHandler>();

		public CropPalette()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Enter commits the typed ratio, then hands focus back to the viewer.
		/// </summary>
		private void OnCropRatioKeyDown(object sender, KeyEventArgs e)
		{
			if ((e.Key == Key.Return) || (e.Key == Key.Enter))
			{
				// Value has been changed but binding is defered until OnLostFocus. We force it before we steal the focus.
				UpdateDataSource();
				ViewerFocusHandler.Value.SetFocusToViewer();
			}
		}

		/// <summary>
		/// Clicking away also commits, so a typed ratio is applied without pressing Enter.
		/// </summary>
		private void CropRatio_LostFocus(object sender, RoutedEventArgs e)
		{
			UpdateDataSource();
		}

		/// <summary>
		/// The Text binding is UpdateSourceTrigger=Explicit, so typed text reaches CropRatioText
		/// only through here. With no binding, nothing is sent.
		/// </summary>
		private void UpdateDataSource()
		{
			var expression = CropRatio.GetBindingExpression(System.Windows.Controls.ComboBox.TextProperty);
			if (expression != null)
			{
				expression.UpdateSource();
			}
		}
	}
}
