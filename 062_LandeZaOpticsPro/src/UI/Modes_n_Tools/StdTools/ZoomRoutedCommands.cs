/*
 * Declares the four shared zoom commands with their keyboard shortcuts. They are exposed one by
 * one and together in a single array. All are built once, by the static constructor, before any
 * property returns.
 */
using System.Collections.Generic;

using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools
{
	public class ZoomRoutedCommands
	{
		public static RoutedCommand[] AllCommands
		{
			get { return ZoomRoutedCommands.allCommands; }
		}

		public static ZoomRoutedCommand Zoom100
		{
			get { return zoom100; }
		}

		public static ZoomRoutedCommand ZoomFit
		{
			get { return zoomFit; }
		}

		public static ZoomRoutedCommand ZoomLess
		{
			get { return zoomLess; }
		}

		public static ZoomRoutedCommand ZoomMore
		{
			get { return zoomMore; }
		}

		static ZoomRoutedCommands()
		{
			// -10.0 matches ZoomViewportRoutedEventArgs.FitDummy. That class's Fit property treats
			// any negative zoom as a fit request.
			zoomFit = new ZoomRoutedCommand(-10.0, new List<InputGesture> { new KeyGesture(Key.F3) });
			zoom100 = new ZoomRoutedCommand(+1.0, new List<InputGesture> { new KeyGesture(Key.F4) });
			// Integer literals select the step constructors, so +1 and -1 are steps, unlike the
			// absolute 1.0 above.
			zoomMore = new ZoomRoutedCommand(+1, new List<InputGesture> { new KeyGesture(Key.Add, ModifierKeys.Control) });
			zoomLess = new ZoomRoutedCommand(-1, new List<InputGesture> { new KeyGesture(Key.Subtract, ModifierKeys.Control) });
			// Built last, after every field it lists has been assigned. The static constructor
			// replaces the null initializers, which run before it.
			allCommands = new RoutedCommand[] { ZoomRoutedCommands.zoomFit, ZoomRoutedCommands.zoom100, ZoomRoutedCommands.zoomMore, ZoomRoutedCommands.zoomLess };
		}

		private static readonly RoutedCommand[] allCommands = null;
		private static readonly ZoomRoutedCommand zoom100 = null;
		private static readonly ZoomRoutedCommand zoomFit = null;
		private static readonly ZoomRoutedCommand zoomLess = null;
		private static readonly ZoomRoutedCommand zoomMore = null;
	}
}
