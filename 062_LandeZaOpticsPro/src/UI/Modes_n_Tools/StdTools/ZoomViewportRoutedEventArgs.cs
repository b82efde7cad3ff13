/*
 * Event data for a viewport change. It carries the kind of change, the target display area, an
 * image point, a zoom, and cursor and mouse-move flags. ApplyTo performs the change on a zoom
 * manager. A negative zoom such as FitDummy turns any request into a fit. A zoom of 0.0, as sent
 * by panning, does not.
 */
using System.Windows;

using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.ZoomManager;

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools
{
	public class ZoomViewportRoutedEventArgs : RoutedEventArgs
	{
		public const double FitDummy = -10.0;

		public ZoomViewportRoutedEventArgs(
			ZoomViewportUse usage,
			DisplayArea area,
			Point imagePoint,
			double zoom,
			bool resetCursor,
			RoutedEvent routedEvent) :
			base(routedEvent)
		{
			this.Init(usage, imagePoint, zoom, area, resetCursor, false);
		}

		public ZoomViewportRoutedEventArgs(
			ZoomViewportUse usage,
			DisplayArea area,
			Point imagePoint,
			double zoom,
			bool resetCursor,
			RoutedEvent routedEvent,
			bool mouseMove) :
			base(routedEvent)
		{
			this.Init(usage, imagePoint, zoom, area, resetCursor, mouseMove);
		}

		/// <summary>
		/// Sets no routed event, so RoutedEvent must be assigned before these args are raised.
		/// </summary>
		public ZoomViewportRoutedEventArgs(
			ZoomViewportUse usage,
			DisplayArea area,
			Point imagePoint,
			double zoom,
			bool resetCursor)
		{
			this.Init(usage, imagePoint, zoom, area, resetCursor, false);
		}

		public DisplayArea Area { get; private set; }

		public bool Fit { get { return this.Zoom < 0.0; } }

		public bool ResetCursor
		{
			get { return this.resetCursor; }
		}

		public ZoomViewportUse Use { get; private set; }

		public Point ImagePoint { get; private set; }

		public double Zoom { get; private set; }

		public bool MouseMove { get; private set; }

		/// <summary>
		/// Moves the zoom manager as asked (the frame's handler): a fit, the point of interest, the
		/// zoom, or both at once. False when the manager refuses (no image or viewport yet).
		/// </summary>
		public bool ApplyTo(ZoomManager zoomManager)
		{
			// Fit takes priority over Use. For example, a Viewport request with zoom -10 fits the
			// image instead of moving the point of interest.
			if (this.Fit)
			{
				return zoomManager.FitToScreen(true);
			}

			switch (this.Use)
			{
				case ZoomViewportUse.Viewport:
					return zoomManager.SetPointOfInterest(this.ImagePoint);
				case ZoomViewportUse.Zoom:
					return zoomManager.SetZoom(this.Zoom, true);
				// Any other use sets the point and the zoom in a single ViewAt call.
				default:
					return zoomManager.ViewAt(this.ImagePoint, this.Zoom, true);
			}
		}

		private void Init(
			ZoomViewportUse usage,
			Point point,
			double zoom,
			DisplayArea area,
			bool resetCursor,
			bool mouseMove)
		{
			this.Use = usage;
			this.Zoom = zoom;
			this.ImagePoint = point;
			this.Area = area;
			this.resetCursor = resetCursor;
			this.MouseMove = mouseMove;
		}

		/// <summary>
		/// Init overwrites this field in every constructor.
		/// </summary>
		private bool resetCursor = true;
	}
}
