/*
 * Draws, extends and hit-tests one dust target's stroke over the corrected image. Screen positions
 * are converted through the corrected item's projection context into normalized input-image
 * points, which are stored on the target. A normalized bounding box, inflated by half the
 * diameter, lets hit tests and visibility checks reject the path early. For drawing, points are
 * projected to absolute output coordinates and cached per point, split into runs where projection
 * fails, clamped, converted to screen space and sent to the GPU as clipped polylines. Invalidate
 * must follow a projection change, because the cache and the box both depend on the projection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Dust.ViewModel;

namespace Solvanex.Correction.Dust.PreviewTools
{
	public class PathControl
	{
		/// <summary>
		/// Tolerance for treating neighbouring points as equal. It is also the offset that turns a
		/// single-point path into a two-point one.
		/// </summary>
		const double MinDistanceBetweenPoints = 1e-6;
		readonly DustTarget dustTarget;
		readonly DustPreferencesViewModel dustPreferencesViewModel;
		readonly IProjectionContext correctedImageProjectionContext;
		readonly Color pathColor = Color.FromArgb(0x7f, 0x00, 0xFF, 0xFF);
		readonly Color selectedPathColor = Color.FromArgb(0x7f, 0x00, 0x00, 0xFF);
		/// <summary>
		/// Absolute output positions of the stored points in index order, with null where
		/// projection failed. It only grows between draws and is emptied by Invalidate.
		/// </summary>
		IList<Point?> allImagePointsCache = new List<Point?>();
		/// <summary>
		/// Union of every point inflated by half the diameter, in normalized input-image units. It
		/// is Empty when there are no points or the input size is empty.
		/// </summary>
		Rect inputImageBoundingBox = Rect.Empty;
		bool isVisible = false;

		public PathControl(DisplayArea displayArea, DustTarget dustTarget, DustPreferencesViewModel dustPreferencesViewModel)
		{
			if (displayArea == null)
			{
				throw new ArgumentNullException(nameof(displayArea));
			}
			if (dustTarget == null)
			{
				throw new ArgumentNullException(nameof(dustTarget));
			}
			if (dustPreferencesViewModel == null)
			{
				throw new ArgumentNullException(nameof(dustPreferencesViewModel));
			}

			this.dustTarget = dustTarget;
			this.dustPreferencesViewModel = dustPreferencesViewModel;
			correctedImageProjectionContext = displayArea.ViewerContext.CorrectedItem.ProjectionContext;
			// Covers points the target already holds, such as targets loaded from settings.
			InitBoundingBox();
		}

		public bool IsSelected
		{
			get;
			set;
		}

		public bool IsVisible
		{
			get
			{
				// Setting false does not hide the path while ShowPaths is true.
				return isVisible || dustPreferencesViewModel.ShowPaths;
			}
			set
			{
				isVisible = value;
			}
		}

		public void AddPoint(DisplayArea displayArea, Point screenMousePoint)
		{
			if (displayArea == null)
			{
				throw new ArgumentNullException(nameof(displayArea));
			}

			NormalizedPoint projectedInputImageNormalizedPoint;
			if (TryConvertFromScreenToSource(displayArea, screenMousePoint, out projectedInputImageNormalizedPoint))
			{
				var inputImageNormalizedPoint = (Point)projectedInputImageNormalizedPoint;
				dustTarget.Points.Add(inputImageNormalizedPoint);
				// Removes neighbours within tolerance, so holding the mouse still adds nothing.
				OptimizePath(dustTarget.Points);
				UpdateBoundingBox(inputImageNormalizedPoint);
			}
		}

		public void FinalizePath()
		{
			// A single click gives one point. Adding a second point offset by
			// MinDistanceBetweenPoints makes a segment that can be drawn and hit-tested.
			if (dustTarget.Points.Count == 1)
			{
				DuplicateFirstPoint(dustTarget.Points);
			}
		}

		public void Draw(Connection gpuConnection, DisplayArea displayArea)
		{
			if (gpuConnection == null)
			{
				throw new ArgumentNullException(nameof(gpuConnection));
			}
			if (displayArea == null)
			{
				throw new ArgumentNullException(nameof(displayArea));
			}

			// Rejects hidden paths and paths whose box misses the view before any projection work.
			if (!IsVisible || !IsPathVisible(displayArea))
			{
				return;
			}
			if (correctedImageProjectionContext.InputImageSize.IsEmpty())
			{
				return;
			}

			var imagePointsToDraw = GetImagePointsToDraw(displayArea);
			var paths = GetPathsToDraw(imagePointsToDraw, displayArea);
			foreach (var pathToDraw in paths)
			{
				var path = ConvertImageToScreenPoints(displayArea, pathToDraw).ToArray();
				if (path.Length > 0)
				{
					var color = IsSelected ? selectedPathColor : pathColor;
					var diameter = dustTarget.Diameter * (float)displayArea.ZoomManager.Zoom;
					var clippingRect = displayArea.GetClippedDrawRectangle();
					gpuConnection.DrawPolyLineClipped(path, diameter, color, clippingRect);
				}
			}
		}

		public void Invalidate()
		{
			// The next Draw reprojects every point, and the box is widened again by each point
			// using the current input size.
			InvalidatePointsCache();
			InitBoundingBox();
		}

		public bool IsOverPath(DisplayArea displayArea, Point screenMousePoint)
		{
			if (displayArea == null)
			{
				throw new ArgumentNullException(nameof(displayArea));
			}

			NormalizedPoint projectedInputImageNormalizedPoint;
			if (TryConvertFromScreenToSource(displayArea, screenMousePoint, out projectedInputImageNormalizedPoint))
			{
				var inputImageNormalizedPoint = (Point)projectedInputImageNormalizedPoint;
				// Rejects the point cheaply before testing every segment.
				if (!inputImageBoundingBox.Contains(inputImageNormalizedPoint))
				{
					return false;
				}
				var outputImageSize = GetOutputImageSize(correctedImageProjectionContext);
				if (outputImageSize.IsEmpty)
				{
					return false;
				}

				var halfDiameter = GetPenHalfDiameter(displayArea, inputImageNormalizedPoint);

				// Tests each consecutive segment. A path with fewer than two points never matches.
				for (int j = dustTarget.Points.Count, i = 1; i < j; i++)
				{
					if (IsOnLine(outputImageSize, inputImageNormalizedPoint, dustTarget.Points[i - 1], dustTarget.Points[i], halfDiameter))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Maps the point to absolute output coordinates, moves it by half the diameter on both
		/// axes, and maps it back to normalized source coordinates. The result is the larger of the
		/// two axis offsets, in input-image pixels. With no distortion and equal sizes, a diameter
		/// of 10 gives 5.
		/// </summary>
		double GetPenHalfDiameter(DisplayArea displayArea, Point inputImageNormalizedPosition)
		{
			var outputPointFromSource = CreateProjectedPoint();
			// we need to do calculations in input image coordinates
			// in order to keep the orientation, perspective and other parameters consistent between input and output
			outputPointFromSource.SetFromSourceCoordinates((NormalizedPoint)inputImageNormalizedPosition);
			// we need to convert from absolute (float) coordinates in output image because every projected
			// point is tied to its projection context.
			var outputPositionFromSource = new Point();
			outputPointFromSource.TryGetInOutputAbsoluteCoordinates(correctedImageProjectionContext, false, out outputPositionFromSource);
			var outputPosition = outputPositionFromSource;
			outputPosition.Offset(dustTarget.Diameter / 2.0, dustTarget.Diameter / 2.0);
			outputPointFromSource.TrySetFromOutputAbsoluteCoordinates(outputPosition, correctedImageProjectionContext);

			var outputPoint = (Point)outputPointFromSource.GetInSourceCoordinates(false);
			var v = outputPoint - inputImageNormalizedPosition;
			return Math.Max(Math.Abs(v.X * correctedImageProjectionContext.InputImageSize.Width), Math.Abs(v.Y * correctedImageProjectionContext.InputImageSize.Height));
		}

		/// <summary>
		/// Maps the four corners and four edge midpoints of the display rect to normalized source
		/// coordinates and checks whether their bounding box meets the path box. If any sample
		/// cannot be mapped, the path is treated as visible.
		/// </summary>
		bool IsPathVisible(DisplayArea displayArea)
		{
			var zoomedProjectionPoints = new[] {
				displayArea.DisplayRect.TopLeft,
				new Point(displayArea.DisplayRect.Width / 2.0, displayArea.DisplayRect.Top),
				displayArea.DisplayRect.TopRight,
				new Point(displayArea.DisplayRect.Right, displayArea.DisplayRect.Height / 2.0),
				displayArea.DisplayRect.BottomRight,
				new Point(displayArea.DisplayRect.Width / 2.0, displayArea.DisplayRect.Bottom),
				displayArea.DisplayRect.BottomLeft,
				new Point(displayArea.DisplayRect.Left, displayArea.DisplayRect.Height / 2.0)
			};

			var zoomedDisplayScreenRect = Rect.Empty;
			foreach (var zoomedProjectionPoint in zoomedProjectionPoints)
			{
				NormalizedPoint projectedInputImageNormalizedPoint;
				if (!TryConvertFromScreenToSource(displayArea, zoomedProjectionPoint, out projectedInputImageNormalizedPoint))
				{
					return true;
				}
				var inputImageScreenPoint = (Point)projectedInputImageNormalizedPoint;
				if (zoomedDisplayScreenRect.IsEmpty)
				{
					zoomedDisplayScreenRect = new Rect(inputImageScreenPoint, inputImageScreenPoint);
				}
				else
				{
					zoomedDisplayScreenRect.Union(inputImageScreenPoint);
				}
			}

			// An Empty path box never intersects, so such a path is skipped.
			return zoomedDisplayScreenRect.IntersectsWith(inputImageBoundingBox);
		}

		/// <summary>
		/// Scales the offsets to pixels and rejects points farther from either end than the segment
		/// length plus the tolerance. It then compares the perpendicular distance |cross(p-a, b-p)|
		/// / |b-a| with the tolerance. For segment (0,0)-(10,0), point (5,3) and tolerance 4: cross
		/// = |5*(-3) - 3*5| = 30, and 30/10 = 3 ≤ 4, so the point is on the line.
		/// </summary>
		bool IsOnLine(Size inputImageSize, Point point, Point pointLine1, Point pointLine2, double halfDiameter)
		{
			// Calculate the length of the path
			var lPath = new Vector((pointLine2.X - pointLine1.X), (pointLine2.Y - pointLine1.Y));
			lPath.X *= inputImageSize.Width;
			lPath.Y *= inputImageSize.Height;
			var lengthOfPath = Math.Sqrt(Math.Pow(lPath.X, 2) + Math.Pow(lPath.Y, 2));
			// Calculate the distance from pointLine1 to target
			var lpp1 = new Vector((point.X - pointLine1.X), (point.Y - pointLine1.Y));
			lpp1.X *= inputImageSize.Width;
			lpp1.Y *= inputImageSize.Height;
			var lengthofpp1 = Math.Sqrt(Math.Pow(lpp1.X, 2) + Math.Pow(lpp1.Y, 2));
			if (lengthofpp1 > lengthOfPath + halfDiameter)
			{
				return false;
			}

			// Calculate the distance from pointLine2 to target
			var lp1pp2 = new Vector((pointLine2.X - point.X), (pointLine2.Y - point.Y));
			lp1pp2.X *= inputImageSize.Width;
			lp1pp2.Y *= inputImageSize.Height;
			var lengthofp1pp2 = Math.Sqrt(Math.Pow(lp1pp2.X, 2) + Math.Pow(lp1pp2.Y, 2));
			if (lengthofp1pp2 > lengthOfPath + halfDiameter)
			{
				return false;
			}

			// Check the actual distance between target and the path infinitely long
			return Math.Abs((lpp1.X * lp1pp2.Y) - (lpp1.Y * lp1pp2.X)) / lengthOfPath <= halfDiameter;
		}

		void InitBoundingBox()
		{
			foreach (var p in dustTarget.Points)
			{
				UpdateBoundingBox(p);
			}
		}

		void InvalidatePointsCache()
		{
			allImagePointsCache.Clear();
		}

		void UpdateBoundingBox(Point inputImageNormalizedPoint)
		{
			var inputImageSize = correctedImageProjectionContext.InputImageSize;
			// An empty input size resets the box to Empty, which also drops earlier points.
			if (inputImageSize.IsEmpty())
			{
				inputImageBoundingBox = Rect.Empty;
				return;
			}

			var halfDiameter = dustTarget.Diameter / 2.0;
			// For example, diameter 20 on a 2000×1000 input inflates the point by 0.005
			// horizontally and 0.01 vertically.
			var halfDiameterInInputImageNormalizedSpace = new Size(halfDiameter/inputImageSize.Width, halfDiameter/inputImageSize.Height);
			var inputImageNormalizedPointBox = new Rect(inputImageNormalizedPoint, inputImageNormalizedPoint);
			inputImageNormalizedPointBox.Inflate(halfDiameterInInputImageNormalizedSpace);

			if (inputImageBoundingBox.IsEmpty)
			{
				inputImageBoundingBox = inputImageNormalizedPointBox;
			}
			else
			{
				inputImageBoundingBox.Union(inputImageNormalizedPointBox);
			}
		}

		IEnumerable<Vector2D> ConvertImageToScreenPoints(DisplayArea displayArea, IEnumerable<Point> imagePoints)
		{
			foreach (var imagePoint in imagePoints)
			{
				var zoomedImageScreenPoint = new Point();
				displayArea.ZoomManager.ImageToScreen(imagePoint, ref zoomedImageScreenPoint);
				var uiPathPoint = zoomedImageScreenPoint;
				// Adds the display rect origin to the zoomed image position.
				uiPathPoint.Offset(displayArea.DisplayRect.X, displayArea.DisplayRect.Y);
				yield return new Vector2D(uiPathPoint);
			}
		}
		/// <summary>
		/// Repeats until a pass removes nothing, because after RemoveAt the index still advances
		/// and skips the point that moved down. For A, A', A'' all within tolerance, the first pass
		/// leaves A, A''; the second leaves A; the third changes nothing.
		/// </summary>
		void OptimizePath(IList<Point> points)
		{
			bool removed;
			do
			{
				removed = false;
				if (points.Count >= 2)
				{
					for (int i = 1; i < points.Count; i++)
					{
						if (points[i - 1].IsEqualTo(points[i], MinDistanceBetweenPoints))
						{
							points.RemoveAt(i);
							removed = true;
						}
					}
				}
			} while (removed);
		}

		/// <summary>
		/// Inserts a copy of the first point at index 1, shifted on both axes. The list must hold
		/// at least one point.
		/// </summary>
		void DuplicateFirstPoint(IList<Point> collection)
		{
			var secondPoint = collection[0];
			secondPoint.Offset(MinDistanceBetweenPoints, MinDistanceBetweenPoints);
			collection.Insert(1, secondPoint);
		}

		/// <summary>
		/// Reuses cached projections for the leading points and projects only the rest. A point
		/// that cannot be projected becomes null, which later breaks the drawn line.
		/// </summary>
		IEnumerable<Point?> GetImagePointsToDraw(DisplayArea displayArea)
		{
			IList<Point> pointsToDraw = dustTarget.Points;
			if (dustTarget.Points.Count == 1)
			{
				// Works on a copy so the stored target keeps its single point.
				pointsToDraw = new List<Point>(dustTarget.Points);
				DuplicateFirstPoint(pointsToDraw);
			}

			var imagePointsToDraw = new List<Point?>(allImagePointsCache);
			for (var i = allImagePointsCache.Count; i < pointsToDraw.Count; i++)
			{
				var outputPositionFromSource = CreateProjectedPoint();
				outputPositionFromSource.SetFromSourceCoordinates((NormalizedPoint)pointsToDraw[i]);
				var positionFromSource = new Point();
				if (outputPositionFromSource.TryGetInOutputAbsoluteCoordinates(correctedImageProjectionContext, false, out positionFromSource))
				{
					imagePointsToDraw.Add(positionFromSource);
				}
				else
				{
					imagePointsToDraw.Add(null);
				}
			}
			// Caches no more entries than there are stored points, so the synthetic second point
			// of a single-point path is projected again on each draw.
			allImagePointsCache = imagePointsToDraw.Take(dustTarget.Points.Count).ToList();
			return imagePointsToDraw;
		}

		IProjectedPoint CreateProjectedPoint()
		{
			return new CachedProjectedPoint(new ProjectedPoint(null, null));
		}

		bool TryConvertFromScreenToSource(DisplayArea displayArea, Point screenPoint, out NormalizedPoint sourceImageNormalizedPoint)
		{
			var correctionPoint = CreateProjectedPoint();
			var toolPoint = new ToolPoint(correctionPoint);
			if (toolPoint.TrySetFromScreenCoordinates(displayArea, correctedImageProjectionContext, screenPoint, true))
			{
				sourceImageNormalizedPoint = correctionPoint.GetInSourceCoordinates(true);
				return true;
			}

			sourceImageNormalizedPoint = default(NormalizedPoint);
			return false;
		}

		IEnumerable<IEnumerable<Point>> GetPathsToDraw(IEnumerable<Point?> points, DisplayArea displayArea)
		{
			// Clamps points into the image grown by twice the maximum diameter. For a 1000×800
			// image and a maximum of 50, the zone runs from (-100,-100) to (1100,900).
			var residualMargin = (double)(dustPreferencesViewModel.MaximumPathDiameter * 2);

			var paths = new List<List<Point>>();
			var residualZone = new Rect(new Point(0, 0), displayArea.ZoomManager.ImageSize);
			residualZone.Inflate(residualMargin, residualMargin);

			var imagePointsToDraw = new List<Point>();
			foreach (var p in points)
			{
				if (p == null)
				{
					// A null ends the current run. A run with only one point is dropped because a
					// polyline needs two.
					if (imagePointsToDraw.Count >= 1)
					{
						if (imagePointsToDraw.Count > 1)
						{
							paths.Add(imagePointsToDraw);
						}
						imagePointsToDraw = new List<Point>();
					}
					continue;
				}

				// optimize by visible zone
				var clampedPoint = p.Value.Clamp(residualZone);
				// Neighbours that clamp to the same spot are merged.
				if (imagePointsToDraw.Count == 0 || (clampedPoint != imagePointsToDraw[imagePointsToDraw.Count - 1]))
				{
					imagePointsToDraw.Add(clampedPoint);
				}
			}
			if (imagePointsToDraw.Count > 1)
			{
				paths.Add(imagePointsToDraw);
			}
			return paths;
		}

		/// <summary>
		/// Converts normalized (1,1) to absolute output coordinates to get the output width and
		/// height. Returns Empty when the conversion fails.
		/// </summary>
		Size GetOutputImageSize(IProjectionContext projectionContext)
		{
			var sourceMaxPoint = new Point(1, 1);
			Point outputMaxPoint;
			if (projectionContext.TryConvertToAbsoluteCoordinates(projectionContext.OutputImageId, sourceMaxPoint, out outputMaxPoint))
			{
				return new Size(outputMaxPoint.X, outputMaxPoint.Y);
			}
			return Size.Empty;
		}
	}
}
