/*
 * Provides the preview tool for drawing and editing dust paths on a display area. Mouse input is
 * sent to a per-area DustToolContext: a left click selects a visible path or starts a new one,
 * dragging extends it, and releasing the button commits it. Keys page through the paths, delete
 * the selection, or show paths while Ctrl is held. Ctrl plus the mouse wheel changes the pen
 * diameter in the preferences controller. The controller's show-path events trigger a redraw
 * through the GpuControl stored at the last render.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility.Attributes;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using Solvanex.Correction.Dust.Interfaces;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using PostSharp.Aspects.Dependencies;
using PostSharp.Extensibility;
using PostSharp.Patterns.Contracts;
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Keys = System.Windows.Forms.Keys;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Control = System.Windows.Forms.Control;
using Cursor = System.Windows.Forms.Cursor;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;

namespace Solvanex.Correction.Dust.PreviewTools
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	[ExportModuleType("DustPreviewTool", typeof(IPreviewTool))]
	public class DustPreviewTool : PreviewTool
	{
		#region Constructor et IToolBase

		static DustPreviewTool()
		{
			// Builds the single preview mode shared by every instance. The base constructor
			// receives it.
			ModeDescriptor modeDescriptor = new ModeDescriptor();
			modeDescriptor.Add(2, false);
			DustPreviewMode = new PreviewMode(modeDescriptor);
		}

		[ImportingConstructor]
		internal DustPreviewTool(
			[NotNull] ICustomizeContextService customizeContextService,
			[NotNull] IDustPreferencesController dustPreferencesController,
			[NotNull] ICursorsHelper cursorsHelper,
			[NotNull] ICursors cursors)
			: base(DustPreviewMode)
		{
			this.customizeContextService = customizeContextService;
			this.dustPreferencesController = dustPreferencesController;
			this.cursorsHelper = cursorsHelper;
			this.cursors = cursors;

			// Subscribes to the controller here. This shared tool never unsubscribes.
			RegisterEvents();
		}

		#endregion

		#region IToolDescriptor Membres

		public override IPreviewToolCommandDescriptor CommandDescriptor
		{
			get
			{
				// The descriptor is built on first access and then reused.
				if (commandDescriptor == null)
				{
					BitmapImage iconSource = new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Dust;Component/Resources/dust_up.png"));
					commandDescriptor = new PreviewToolCommandDescriptor(iconSource, Properties.Resources.Dust, Properties.Resources.Dust, true, 6, null);
				}

				return commandDescriptor;
			}
		}

		public override bool AffectsToolControlBar
		{
			get { return true; }
		}

		public override FrameworkElement GetToolControlBar()
		{
			return new DustToolControlBar();
		}

		public override Cursor GetCursor(GpuControl gpuControl, DisplayArea displayArea, Point screenMousePoint, PreviewToolContext toolContext)
		{
			// Casts before the null check, so a context of another type throws an exception here.
			var context = (DustToolContext)toolContext;
			if (toolContext != null)
			{
				PathControl path = context.GetPathUnderMouse(screenMousePoint);
				if (path != null && path.IsVisible)
					return cursors.HandCursor;
			}

			// Falls back to the default cursor if no pen cursor was built.
			return CreateCursorIfNeeded(displayArea) ?? System.Windows.Forms.Cursors.Default;
		}

		public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
		{
			return modeDescription.IsCorrected;
		}

		public override bool IsModeCompatible(PreviewMode mode)
		{
			return false;
		}

		public override bool MouseDown(Point screenMousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
		{
			if (toolContext.MouseButton != MouseButtons.Left)
				return false;

			var context = (DustToolContext)toolContext;
			var previousPath = context.GetPathUnderMouse(screenMousePoint);

			// Any click clears the existing selection first. A click on a visible path then
			// selects only that path, and a click elsewhere starts a new path with the current
			// diameter.
			context.DeselectAllPaths();
			if (previousPath != null && previousPath.IsVisible)
			{
				previousPath.IsSelected = true;
			}
			else
			{
				context.BeginNewPath(dustPreferencesController.PathDiameter);
				context.UpdateNewPath(screenMousePoint);
			}

			gpuControl.Invalidate();

			return true;
		}

		public override bool MouseMove(Point screenMousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
		{
			var context = (DustToolContext)toolContext;

			if (context.IsDrawingNewPath)
			{
				context.UpdateNewPath(screenMousePoint);
				gpuControl.Invalidate();
			}

			return true;
		}

		public override bool MouseUp(Point screenMousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
		{
			var context = (DustToolContext)toolContext;

			if (context.IsDrawingNewPath)
			{
				context.UpdateNewPath(screenMousePoint);
				// Refresh redraws the control before CommitNewPath runs, whereas MouseMove only
				// invalidates it.
				gpuControl.Refresh();
				context.CommitNewPath();
			}

			return true;
		}

		public override bool PostRenderAreaInContext(Color backgroundColor, DisplayArea displayArea, PreviewToolContext toolContext, Connection gpuConnection, GpuControl gpuControl)
		{
			// Stores the control so that the preference event handlers can invalidate it later.
			this.gpuControl = gpuControl;

			base.PostRenderAreaInContext(backgroundColor, displayArea, toolContext, gpuConnection, gpuControl);

			var context = toolContext as DustToolContext;
			// Paths are drawn only on the area the mouse went down on, and never while that area
			// is showing the shot.
			if (context != null && context.AreaDown != null && context.AreaDown == displayArea && !displayArea.BlinkAsShot)
			{
				context.DrawPaths(gpuConnection);
			}

			return true;
		}

		public override PreviewToolContext CreateContext(DisplayArea displayArea)
		{
			return new DustToolContext(customizeContextService, displayArea, dustPreferencesController);
		}

		public override bool PreviewKeyDown(PreviewToolContext toolContext, Key key, GpuControl gpuControl)
		{
			if (base.PreviewKeyDown(toolContext, key, gpuControl))
				return true;

			if (toolContext == null || !gpuControl.Focused)
				return false;

			var context = (DustToolContext)toolContext;
			// Prior and Next are the Page Up and Page Down keys, which move the selection back or
			// forward by one path. Delete removes the selected paths and then selects the previous
			// path.
			switch (key)
			{
				case Key.Prior:
					context.SelectPath(-1);
					break;
				case Key.Next:
					context.SelectPath(1);
					break;
				case Key.Delete:
					context.RemoveAllSelectedPaths();
					context.SelectPath(-1);
					break;
				case Key.RightCtrl:
				case Key.LeftCtrl:
					dustPreferencesController.TemporarilyShowPaths = true;
					break;
				default:
					// Other keys return without invalidating the control.
					return false;
			}

			gpuControl.Invalidate();
			return true;
		}

		public override bool KeyUp(PreviewToolContext context, Key key, GpuControl ctrl)
		{
			// Releasing either Ctrl key ends the temporary display that PreviewKeyDown turned on.
			if (key == Key.LeftCtrl || key == Key.RightCtrl)
			{
				dustPreferencesController.TemporarilyShowPaths = false;
				return true;
			}
			return base.KeyUp(context, key, ctrl);
		}

		public override bool RevertChanges(PreviewToolContext toolContext, GpuControl gpuControl)
		{
			if (toolContext == null)
				return false;

			bool hasChanged = ((DustToolContext)toolContext).RemoveAllPaths();

			// The control is redrawn only when paths were actually removed, but the method reports
			// the key as handled either way.
			if (hasChanged)
				gpuControl.Invalidate();

			return true;
		}

		public override bool MouseWheel(PreviewToolContext toolContext, DisplayArea area, int delta)
		{
			if (System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Control))
			{
				// Shift gives steps of 1 and no Shift gives steps of 5. Math.Sign ignores how far
				// the wheel turned: a delta of 120 with Ctrl alone adds 5, so 98 becomes 100 after
				// clamping.
				int stepSize = System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Shift) ? MouseWheelSmallChange : MouseWheelLargeChange;
				dustPreferencesController.PathDiameter += Math.Sign(delta) * stepSize;
				return true;
			}

			return false;
		}

		#endregion

		#region Private Methods

		private Cursor CreateCursorIfNeeded(DisplayArea displayArea)
		{
			// The cursor shows the pen at its on-screen size. A diameter of 15 at zoom 0.5 gives
			// 7.5 pixels.
			double zoom = displayArea.ZoomManager.Zoom;
			double penDiameter = dustPreferencesController.PathDiameter * zoom;

			// The cursor is rebuilt only when the zoomed diameter changes by more than 0.0001.
			// Until then the cached cursor is reused, and the old cursor is destroyed before it is
			// replaced.
			if (!MathHelper.IsEqualTo(penDiameter, lastPenDiameter, 0.0001))
			{
				if (cachedCursor != null)
				{
					cursorsHelper.DestroyCursor(cachedCursor);
					cachedCursor = null;
				}

				lastPenDiameter = penDiameter;

				// Rounds to the nearest pixel and keeps at least 1: 7.5 becomes 8, and 0.3 becomes
				// 1.
				int diameter = (int)(Math.Max(1, penDiameter) + .5);
				using (var bitmap = new Bitmap(diameter, diameter))
				{
					using (var graphics = Graphics.FromImage(bitmap))
					{
						graphics.DrawEllipse(CursorPen, 0, 0, diameter - 1, diameter - 1);
						int center = diameter / 2;
						// Draws a crosshair through the center of the circle, from 6 pixels before
						// the center to 5 pixels after it.
						graphics.DrawLine(CursorPen, center, center - 6, center, center + 5);
						graphics.DrawLine(CursorPen, center - 6, center, center + 5, center);
						graphics.Flush();
					}

					cachedCursor = cursorsHelper.CreateCursor(bitmap);
				}
			}

			return cachedCursor;
		}

		#endregion

		#region Events

		/// <summary>
		/// Both show events lead to a redraw. A diameter change needs no handler, because GetCursor
		/// compares the diameter on each call.
		/// </summary>
		private void RegisterEvents()
		{
			dustPreferencesController.ShowPathsChanged += OnShowPathsChanged;
			dustPreferencesController.TemporarilyShowPathsChanged += OnShowPathsChanged;
		}

		private void OnShowPathsChanged()
		{
			if (gpuControl != null)
				gpuControl.Invalidate();
		}

		#endregion

		#region Methods Parameters

		private const int MouseWheelSmallChange = 1;
		private const int MouseWheelLargeChange = 5;

		private static readonly System.Drawing.Pen CursorPen = Pens.Cyan;

		private static readonly PreviewMode DustPreviewMode;

		private readonly LandeZa.OpticsPro.Interfaces.ICustomizeContextService customizeContextService;
		private readonly IDustPreferencesController dustPreferencesController;
		private readonly ICursorsHelper cursorsHelper;
		private readonly ICursors cursors;

		/// <summary>
		/// Belongs to this shared tool and is released only through cursorsHelper.DestroyCursor
		/// when it is replaced.
		/// </summary>
		private Cursor cachedCursor;
		private double lastPenDiameter;
		private PreviewToolCommandDescriptor commandDescriptor;
		private GpuControl gpuControl;

		#endregion
	}
}
