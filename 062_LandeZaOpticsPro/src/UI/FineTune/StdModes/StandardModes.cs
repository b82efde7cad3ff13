/*
 * Creates two shared preview modes once, in the static constructor: one whose descriptor holds
 * only entry 2, and a before/after one whose descriptor holds entry 4 and then entry 2. The fields
 * are public and writable, so callers can replace them.
 */
using PelveNex.UI.UI.Viewing.Modes;

namespace LandeZa.OpticsPro.UI.FineTune.StdModes
{
	public static class StandardModes
	{
		public static ModeDescriptor s_AfterMode;

		public static PelveNex.UI.Viewing.Modes.PreviewMode ModeAfter;

		public static ModeDescriptor s_BeforeAfterMode;

		public static PelveNex.UI.Viewing.Modes.PreviewMode ModeBeforeAfter;

		static StandardModes()
		{
			StandardModes.s_AfterMode = new ModeDescriptor();
			StandardModes.s_AfterMode.Add(2, false);
			StandardModes.s_BeforeAfterMode = new ModeDescriptor();
			// The before/after descriptor ends with the same entry as the after-only descriptor.
			StandardModes.s_BeforeAfterMode.Add(4, false);
			StandardModes.s_BeforeAfterMode.Add(2, false);
			StandardModes.ModeAfter = new PelveNex.UI.Viewing.Modes.PreviewMode(StandardModes.s_AfterMode);
			StandardModes.ModeBeforeAfter = new PelveNex.UI.Viewing.Modes.PreviewMode(StandardModes.s_BeforeAfterMode);
		}
	}
}
