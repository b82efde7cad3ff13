/*
 * Holds one process-wide instance of each standard tool. Both are built by the static constructor
 * the first time either property is read. At that moment, the cursor helper that DefaultTool needs
 * is resolved from the helper service locator.
 */
using LandeZa.OpticsPro.Interfaces.Helpers;

using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.BeforeTool;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.DefaultTool;
using PelveNex.Extensibility;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Interfaces;

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools
{
	using Services = PelveNex.Extensibility.Services;
	public static class StandardTools
	{
		static StandardTools()
		{
			var cursorsHelper = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICursorsHelper>();

			ToolBefore = new BeforeTool.BeforeTool();
			DefaultTool = new DefaultTool.DefaultTool(cursorsHelper);
		}

		public static PreviewTool ToolBefore { get; private set; }
		public static IPreviewTool DefaultTool { get; private set; }
	}
}
