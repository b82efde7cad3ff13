/*
 * Implements the default preview tool. A left drag pans the image, and a middle press makes the
 * area blink as the shot until the next press or release. A left double click switches between
 * fit-to-screen and zoom 1 at the clicked point. Panning is not applied to the zoom manager
 * directly: it is reported by raising ChangeViewportEvent on the control's host with
 * ZoomViewportRoutedEventArgs. The drag anchor lastDragPosition is shared by MouseDown, MouseMove
 * and MouseUp. GetZoomManager prefers the given area's manager and falls back to the area where
 * the press started.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;

using PostSharp.Patterns.Contracts;

using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.FineTune.StdModes;

using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.UI.ZoomManager;

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.DefaultTool
{
	[ExportModuleType("DefaultTool", typeof(IPreviewTool))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class DefaultTool : PreviewTool
	{
		[ImportingConstructor]
		public DefaultTool([NotNull] ICursorsHelper cursorsHelper)
			: base(null)
		{
			this.CommandDescriptor = new PreviewToolCommandDescriptor();

			this.handCursor = cursorsHelper.CreateScaledCursor(Resources.open_hand_curseur);
		}

		public override IPreviewToolCommandDescriptor CommandDescriptor { get; }

		public override bool AffectsToolControlBar
		{
			get { return false; }
		}

		public override FrameworkElement GetToolControlBar()
		{
			return null;
		}

		public override Cursor GetCursor(GpuControl gpuControl, DisplayArea area, Point mousePoint, PreviewToolContext context)
		{
			ZoomManager zoomManager = this.GetZoomManager(area, context);

			Cursor cursor = Cursors.Default;
			if (zoomManager != null)
			{
				Point pointOfInterest = new Point();
				// Makes the mouse point relative to the area. For example, (150, 80) in an area
				// whose DisplayRect starts at (100, 50) becomes (50, 30) before the conversion.
				mousePoint.X -= area.DisplayRect.X;
				mousePoint.Y -= area.DisplayRect.Y;
				if (zoomManager.ScreenToImageRelative(mousePoint, ref pointOfInterest))
				{
					// The hand cursor shows only when the converted point lies in the unit square
					// ValidArea, edges included. Otherwise, or when conversion fails, the default
					// cursor is kept.
					if (ValidArea.Contains(pointOfInterest))
					{
						cursor = this.handCursor;
					}
				}
			}

			return cursor;
		}

		public override bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
		{
			if (context == null)
			{
				return false;
			}

			if (area != null)
			{
				// A press on a blinking area only stops the blink and returns false. It never
				// starts a drag or a new blink.
				if (area.BlinkAsShot)
				{
					area.BlinkAsShot = false;
					control.Refresh();
					return false;
				}
			}

			if (context.MouseButton == MouseButtons.Left)
			{
				// Anchor for the first MouseMove delta.
				this.lastDragPosition = mousePoint;
				return true;
			}

			if (area != null)
			{
				if (context.MouseButton == MouseButtons.Middle)
				{
					area.BlinkAsShot = true;
					control.Refresh();
					return true;
				}
			}

			return false;
		}

		public override bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
		{
			if (context == null || context.AreaDown == null)
			{
				return false;
			}

			// Any button's release ends a blink started by a middle press.
			if (context.AreaDown.BlinkAsShot)
			{
				context.AreaDown.BlinkAsShot = false;
				control.Refresh();
			}

			if (context.MouseButton == MouseButtons.Left)
			{
				ZoomManager zoomManager = this.GetZoomManager(area, context);

				if (zoomManager != null)
				{
					this.lastDragPosition = mousePoint;

					// Sends the unchanged point of interest with zoom 0.0 and mouseMove false to
					// mark the end of the pan.
					control.Host.RaiseEvent(
						new ZoomViewportRoutedEventArgs(
							 ZoomViewportUse.Viewport,
							 context.AreaDown,
							 zoomManager.PointOfInterest,
							 0.0,
							 true,
							 ChangeViewportEvent,
							 false)
					);
				}

				return true;
			}

			return false;
		}

		public override bool MouseMove(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
		{
			if (context == null || context.AreaDown == null)
			{
				return false;
			}

			if (context.MouseButton != MouseButtons.Left)
			{
				return false;
			}

			ZoomManager zoomManager = this.GetZoomManager(area, context);

			if (zoomManager != null)
			{
				Point poi = new Point();
				// Pan step: the point of interest goes to screen space, is shifted against the
				// mouse delta so the image follows the cursor, then is converted back. For
				// example, a screen point of interest of (200, 150) with dx = 5 and dy = -3
				// becomes (195, 153).
				zoomManager.ImageToScreen(zoomManager.PointOfInterest, ref poi);

				double dx = mousePoint.X - this.lastDragPosition.X;
				double dy = mousePoint.Y - this.lastDragPosition.Y;
				// When both deltas are within 0.0001, no event is raised and the anchor stays put,
				// so very small moves add up instead of being dropped.
				if (dx.IsDifferentThan(0.0, 0.0001) || dy.IsDifferentThan(0.0, 0.0001))
				{
					poi.X -= dx;
					poi.Y -= dy;
					Point poi2 = new Point();
					zoomManager.ScreenToImage(poi, ref poi2);

					control.Host.RaiseEvent(
						new ZoomViewportRoutedEventArgs(
							ZoomViewportUse.Viewport,
							context.AreaDown,
							poi2,
							0.0,
							true,
							ChangeViewportEvent,
							true)
						);

					this.lastDragPosition = mousePoint;
				}
			}

			// Returns true even without a zoom manager, so every left-button move with a pressed
			// area is reported as handled.
			return true;
		}

		public override bool MouseDoubleClick(PreviewToolContext context, Point mousePoint, DisplayArea area, MouseButtons button)
		{
			if (button == MouseButtons.Left)
			{
				ZoomManager zoomManager = area.ZoomManager;

				if (zoomManager != null)
				{
					// Below fit, or already at zoom 1 within 0.01, the double click fits.
					// Otherwise it goes to zoom 1 at the clicked point; for example, at zoom 0.5
					// with a fit of 0.25.
					if (zoomManager.Zoom < zoomManager.ZoomFit || zoomManager.Zoom.IsEqualTo(1.0, 0.01))
					{
						zoomManager.FitToScreen(true);
					}
					else
					{
						this.ZoomToCenter(zoomManager, context, mousePoint);
					}
				}
			}

			// Reports the double click as handled for any button.
			return true;
		}

		private void ZoomToCenter(ZoomManager zoomManager, PreviewToolContext context, Point mousePoint)
		{
			Point viewpoint = new Point();
			// Uses the pressed area's DisplayRect, so context.AreaDown must be set. The point is
			// moved into area space before ScreenToImage.
			mousePoint.X -= context.AreaDown.DisplayRect.X;
			mousePoint.Y -= context.AreaDown.DisplayRect.Y;
			zoomManager.ScreenToImage(mousePoint, ref viewpoint);
			zoomManager.ViewAt(viewpoint, 1, true);
		}

		private ZoomManager GetZoomManager(DisplayArea area, PreviewToolContext context)
		{
			ZoomManager result = null;
			if (area != null)
			{
				result = area.ZoomManager;
			}

			// Falls back to the pressed area's manager when no area is given or the given area has
			// no manager.
			if (result == null && context != null && context.AreaDown != null)
			{
				result = context.AreaDown.ZoomManager;
			}

			return result;
		}

		/// <summary>
		/// Bubbling event raised on the GpuControl host for each pan step and for the pan end.
		/// </summary>
		public static readonly RoutedEvent ChangeViewportEvent = EventManager.RegisterRoutedEvent("ChangeViewportEvent", RoutingStrategy.Bubble, typeof(ChangeViewportEventHandler), typeof(DefaultTool));
		public static readonly RoutedEvent ChangeZoomEvent = EventManager.RegisterRoutedEvent("ChangeZoomEvent", RoutingStrategy.Bubble, typeof(ZoomViewportRoutedEventHandler), typeof(DefaultTool));

		private Point lastDragPosition;
		private readonly Cursor handCursor;
		/// <summary>
		/// Image-relative bounds tested by GetCursor.
		/// </summary>
		private static readonly Rect ValidArea = new Rect(0, 0, 1, 1);

		public delegate void ChangeViewportEventHandler(object sender, ZoomViewportRoutedEventArgs e);
		public delegate void ZoomViewportRoutedEventHandler(object sender, ZoomViewportRoutedEventArgs e);
	}
}
