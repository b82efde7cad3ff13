/*
 * A user control that hands the fine-tune frame it receives to its PaletteSelector once the markup
 * has been loaded.
 */
using System.Windows;
using System.Windows.Controls;

using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;

namespace LandeZa.OpticsPro.Controls
{
	public partial class WorkspacePanel : UserControl
	{
		public WorkspacePanel(FineTuneFrame i_frame)
		{
			InitializeComponent();

			PaletteSelector.Frame = i_frame;
		}
    }
}
