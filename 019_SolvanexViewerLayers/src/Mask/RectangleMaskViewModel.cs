/*
 * Drives a split mask: a rectangular mask in relative 0..1 coordinates covers one side, and a
 * draggable line with a midpoint handle sits on the mask's free edge in viewport pixels. When the
 * viewport transform changes, the scale is rebuilt and the line is repositioned from the mask
 * bounds. Drags on the line or its midpoint are held to one axis, converted back to relative
 * coordinates, and used to resize the mask. Within 50 pixels of a border the line snaps to that
 * border and is hidden, and the mask is disabled. Double-clicking the midpoint flips the splitter
 * between vertical and horizontal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.ViewModel;
using PostSharp.Patterns.Contracts;

using Solvanex.Viewer.Interfaces;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;

namespace Solvanex.Viewer.Layers.Mask
{
	public class RectangleMaskViewModel : ViewModelBase, IMaskEditor, IDisposable
	{
		/// <summary>
		/// This is the distance in viewport pixels from any border within which the splitter snaps
		/// to that border.
		/// </summary>
		private const double SnapSplitterThreshold = 50.0;

		private const double SplitterThickness = 2.0;

		private readonly RectangleMask mask;

		private readonly IViewportTransformationController viewportTransformationController;

		private readonly ICorrectedImageProvider correctedImageProvider;

		private readonly MiddlePointHandleViewModel middlePoint;

		private readonly LineHandleViewModel line;

		private readonly object locker = new object();

		/// <summary>
		/// Scales relative 0..1 coordinates to viewport pixels; it is rebuilt on every transform
		/// change so it follows the viewport size.
		/// </summary>
		private System.Windows.Media.Transform scaleTransform;

		private bool isVerticalSplitter;

		public bool IsVertical
		{
			get
			{
				return isVerticalSplitter;
			}
		}

		public Rect ImageBoundingBox
		{
			get;
			private set;
		}

		public Rect ViewportBoundingBox
		{
			get;
			private set;
		}

		public IMask Mask
		{
			get
			{
				return mask;
			}
		}

		public IEnumerable<IMaskHandle> Handles
		{
			get;
			private set;
		}

		public DataTemplateSelector TemplateSelector
		{
			get;
			private set;
		}

		/// <summary>
		/// Both endpoint handles start at the origin, and UpdateHandles places them later.
		/// </summary>
		public RectangleMaskViewModel(RectangleMask mask, IViewportTransformationController viewportTransformationController, ICorrectedImageProvider correctedImageProvider, IMouseCaptureService mouseCaptureService)
			: this(new PointHandleViewModel(default(Point), mouseCaptureService), new PointHandleViewModel(default(Point), mouseCaptureService), mask, viewportTransformationController, correctedImageProvider, mouseCaptureService)
		{
		}

		internal RectangleMaskViewModel([NotNull] PointHandleViewModel point1, [NotNull] PointHandleViewModel point2, [NotNull] RectangleMask mask, [NotNull] IViewportTransformationController viewportTransformationController, [NotNull] ICorrectedImageProvider correctedImageProvider, [NotNull] IMouseCaptureService mouseCaptureService)
		{
			this.mask = mask;
			this.viewportTransformationController = viewportTransformationController;
			this.correctedImageProvider = correctedImageProvider;
			isVerticalSplitter = true;
			line = new LineHandleViewModel(point1, point2, mouseCaptureService)
			{
				Thickness = SplitterThickness
			};
			middlePoint = new MiddlePointHandleViewModel(line, mouseCaptureService);
			Handles = new IMaskHandle[2] { line, middlePoint };
			TemplateSelector = new RectangleMaskTemplateSelector();
			// ViewportBoundingBox starts as a zero-size rect, so UpdateHandles leaves the line
			// unplaced until the first TransformChanged sets it.
			InitializeScaleTransform();
			RegisterEvents();
		}

		public void Dispose()
		{
			UnregisterEvents();
		}

		private void InitializeScaleTransform()
		{
			// With an 800 x 600 viewport, relative (0.5, 1) maps to (400, 600).
			System.Windows.Media.ScaleTransform transform = new System.Windows.Media.ScaleTransform(viewportTransformationController.ViewportSize.Width, viewportTransformationController.ViewportSize.Height);
			transform.Freeze();
			scaleTransform = transform;
		}

		private Point RelativeToViewportCoordinates(Point point)
		{
			return scaleTransform.Transform(point);
		}

		private Point ViewportToRelativeCoordinates(Point point)
		{
			// A zero viewport width or height makes the scale non-invertible, so converting back
			// to relative coordinates throws.
			if (scaleTransform.Inverse == null)
			{
				throw new InvalidOperationException("The inverse scale transform is not available.");
			}
			return scaleTransform.Inverse.Transform(point);
		}

		private void OnMiddlePointPositionChanged(IMaskHandle handle)
		{
			MiddlePointHandleViewModel middlePointHandleViewModel = handle as MiddlePointHandleViewModel;
			if (middlePointHandleViewModel == null)
			{
				return;
			}
			Point position = middlePointHandleViewModel.Position;
			Point relativePosition = ViewportToRelativeCoordinates(position);
			Rect bounds = mask.Bounds;
			// Only the axis that crosses the splitter follows the handle, and the other keeps the
			// mask's current extent. For a vertical splitter in an 800-wide viewport, a midpoint
			// at x = 200 gives a mask width of 0.25.
			if (isVerticalSplitter)
			{
				relativePosition.Y = bounds.Height;
			}
			else
			{
				relativePosition.X = bounds.Width;
			}
			// A handle dragged past the left or top border would give a negative size, so it is
			// clamped to zero.
			Rect newBounds = new Rect(bounds.Location, new Size(Math.Max(0.0, relativePosition.X), Math.Max(0.0, relativePosition.Y)));
			mask.Update(newBounds);
			UpdateVisibility();
		}

		private void OnMiddlePointMouseDoubleClicked()
		{
			SwitchSplitterOrientation();
		}

		private void OnHandlePositionChanging(IMaskHandle handle, PositionChangingEventArgs args)
		{
			// Motion is projected onto the one axis the splitter can move along: x for a vertical
			// line, y for a horizontal one.
			args.Delta = (isVerticalSplitter ? new Vector(args.Delta.X, 0.0) : new Vector(0.0, args.Delta.Y));
			Point newPosition = middlePoint.Position + args.Delta;
			// A drag is refused only when it both starts and ends inside the snap band. In an
			// 800-wide viewport, a move from x 30 to x 20 is canceled, while x 30 to x 60 goes
			// through.
			if (IsPointSnappedToViewportBorder(middlePoint.Position) && IsPointSnappedToViewportBorder(newPosition))
			{
				// After a cancel, the next delta is measured from the midpoint's own viewport
				// position.
				args.StartPosition = middlePoint.Position;
				args.Canceled = true;
			}
		}

		private void OnLinePositionChanged(IMaskHandle handle)
		{
			LineHandleViewModel lineHandleViewModel = handle as LineHandleViewModel;
			// Events from a line handle use its first endpoint; any other sender is read as a
			// point handle.
			Point position = ((lineHandleViewModel != null) ? lineHandleViewModel.Point1 : ((PointHandleViewModel)handle).Position);
			Point relativePosition = ViewportToRelativeCoordinates(position);
			Rect bounds = mask.Bounds;
			if (isVerticalSplitter)
			{
				relativePosition.Y = bounds.Height;
			}
			else
			{
				relativePosition.X = bounds.Width;
			}
			Rect newBounds = new Rect(bounds.Location, new Size(Math.Max(0.0, relativePosition.X), Math.Max(0.0, relativePosition.Y)));
			mask.Update(newBounds);
			UpdateVisibility();
		}

		private void OnPointOfInterestChanged(EventArgs<Point> e)
		{
			UpdateHandles();
		}

		private void OnTransformChanged()
		{
			InitializeScaleTransform();
			// The box is anchored at the origin and sized like the viewport, and the snap tests
			// and line placement read it.
			ViewportBoundingBox = new Rect(default(Point), viewportTransformationController.ViewportSize);
			RaisePropertyChanged<Rect>(() => ViewportBoundingBox);
			UpdateHandles();
		}

		private bool IsPointSnappedToViewportBorder(Point point)
		{
			// Returns true when the point lies within the threshold of any of the four viewport
			// borders.
			if (!(point.X < SnapSplitterThreshold) && !(point.X > ViewportBoundingBox.Width - SnapSplitterThreshold) && !(point.Y < SnapSplitterThreshold))
			{
				return point.Y > ViewportBoundingBox.Height - SnapSplitterThreshold;
			}
			return true;
		}

		private IEnumerable<Point> GetLineClosestCornerPoints(Rect bounds)
		{
			// The splitter runs along the mask's free edge, ending at the bottom-right corner: the
			// right side when vertical, the bottom side when horizontal.
			yield return IsVertical ? bounds.TopRight : bounds.BottomLeft;
			yield return bounds.BottomRight;
		}

		private void UpdateHandles()
		{
			lock (locker)
			{
				// Nothing is positioned until a corrected image with a positive output size
				// exists.
				if (correctedImageProvider.CorrectedImage != null)
				{
					System.Windows.Size outputSize = correctedImageProvider.CorrectedImage.OutputSize;
					if (outputSize.Width > 0.0 && outputSize.Height > 0.0)
					{
						Point topLeft = viewportTransformationController.Transform.Transform(default(Point));
						Point bottomRight = viewportTransformationController.Transform.Transform(new Point(outputSize.Width, outputSize.Height));
						Rect imageBounds = new Rect(topLeft, bottomRight);
						// Inflate widens each side by the thickness, so a 400 x 300 box grows to
						// 404 x 304.
						imageBounds.Inflate(new Size(SplitterThickness, SplitterThickness));
						ImageBoundingBox = imageBounds;
						Point[] cornerPoints = GetLineClosestCornerPoints(mask.Bounds).ToArray();
						if (ViewportBoundingBox.Width > 0.0 && ViewportBoundingBox.Height > 0.0)
						{
							Point lineStart = RelativeToViewportCoordinates(cornerPoints[0]);
							Point lineEnd = RelativeToViewportCoordinates(cornerPoints[1]);
							line.MoveTo(lineStart, lineEnd);
							UpdateVisibility();
						}
					}
				}
			}
			// This is raised outside the lock, and even when the checks above left the box
			// unchanged.
			RaisePropertyChanged<Rect>(() => ImageBoundingBox);
		}

		private void UpdateVisibility()
		{
			// A snapped splitter hides the line and disables the mask, whose exclusion of the unit
			// square then removes its whole relative rectangle.
			if (SnapSplitterIfNeeded())
			{
				line.IsVisible = false;
				mask.Disable();
			}
			else
			{
				line.IsVisible = true;
				mask.Enable();
			}
		}

		private bool SnapSplitterIfNeeded()
		{
			if (IsVertical)
			{
				// The snap fires if either the midpoint or the first endpoint is in the band. With
				// width 800, x = 770 exceeds 750 and moves the line to x = 800.
				if (middlePoint.X < SnapSplitterThreshold || line.Point1.X < SnapSplitterThreshold)
				{
					line.MoveTo(new Point(0.0, line.Point1.Y), new Point(0.0, line.Point2.Y));
				}
				else
				{
					if (!(middlePoint.X > ViewportBoundingBox.Width - SnapSplitterThreshold) && !(line.Point1.X > ViewportBoundingBox.Width - SnapSplitterThreshold))
					{
						return false;
					}
					line.MoveTo(new Point(ViewportBoundingBox.Width, line.Point1.Y), new Point(ViewportBoundingBox.Width, line.Point2.Y));
				}
				return true;
			}
			if (middlePoint.Y < SnapSplitterThreshold || line.Point1.Y < SnapSplitterThreshold)
			{
				line.MoveTo(new Point(line.Point1.X, 0.0), new Point(line.Point2.X, 0.0));
			}
			else
			{
				if (!(middlePoint.Y > ViewportBoundingBox.Height - SnapSplitterThreshold) && !(line.Point1.Y > ViewportBoundingBox.Height - SnapSplitterThreshold))
				{
					return false;
				}
				line.MoveTo(new Point(line.Point1.X, ViewportBoundingBox.Height), new Point(line.Point2.X, ViewportBoundingBox.Height));
			}
			return true;
		}

		private void SwitchSplitterOrientation()
		{
			isVerticalSplitter = !isVerticalSplitter;
			middlePoint.Angle = (IsVertical ? 0.0 : 90.0);
			// Each flip resets to an even split with the mask re-enabled: the left half when
			// vertical, the top half when horizontal, with the line on the mask's free edge.
			mask.Enable();
			if (IsVertical)
			{
				Point maskTopLeft = new Point(0.0, 0.0);
				Point maskBottomRight = new Point(0.5, 1.0);
				mask.Update(new Rect(maskTopLeft, maskBottomRight));
				Point lineStart = new Point(mask.Bounds.Width, 0.0);
				Point lineEnd = new Point(mask.Bounds.Width, 1.0);
				line.MoveTo(RelativeToViewportCoordinates(lineStart), RelativeToViewportCoordinates(lineEnd));
			}
			else
			{
				Point maskTopLeft = new Point(0.0, 0.0);
				Point maskBottomRight = new Point(1.0, 0.5);
				mask.Update(new Rect(maskTopLeft, maskBottomRight));
				Point lineStart = new Point(0.0, mask.Bounds.Height);
				Point lineEnd = new Point(1.0, mask.Bounds.Height);
				line.MoveTo(RelativeToViewportCoordinates(lineStart), RelativeToViewportCoordinates(lineEnd));
			}
		}

		private void RegisterEvents()
		{
			viewportTransformationController.PointOfInterestChanged += OnPointOfInterestChanged;
			viewportTransformationController.TransformChanged += OnTransformChanged;
			line.PositionChanging += OnHandlePositionChanging;
			line.PositionChanged += OnLinePositionChanged;
			middlePoint.PositionChanging += OnHandlePositionChanging;
			middlePoint.PositionChanged += OnMiddlePointPositionChanged;
			middlePoint.MouseDoubleClicked += OnMiddlePointMouseDoubleClicked;
		}

		private void UnregisterEvents()
		{
			// Mirrors RegisterEvents one for one, so Dispose leaves no handler of this view model
			// on the controller or the handles.
			viewportTransformationController.PointOfInterestChanged -= OnPointOfInterestChanged;
			viewportTransformationController.TransformChanged -= OnTransformChanged;
			line.PositionChanging -= OnHandlePositionChanging;
			line.PositionChanged -= OnLinePositionChanged;
			middlePoint.PositionChanging -= OnHandlePositionChanging;
			middlePoint.PositionChanged -= OnMiddlePointPositionChanged;
			middlePoint.MouseDoubleClicked -= OnMiddlePointMouseDoubleClicked;
		}
	}
}
