namespace PelveNex.UI.UI.Viewing.Tools
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Ink;
	using System.Windows.Markup;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Interaction logic for ToolTipVisual.xaml
	/// </summary>
	public partial class ToolTipVisual : Border
	{
		/// <summary>
		/// Initializes a new instance of the ToolTipVisual class.
		/// </summary>
		public ToolTipVisual()
		{
			// Creates the TooltipText block that PreviewToolContext writes into and renders to a
			// texture.
			this.InitializeComponent();
		}
	}
}
