/*
 * Keeps a set of projected points as the corners of an axis-aligned screen rectangle that can be
 * dragged. The constructor wraps each point in a tool point, a corner tool point and a handle, and
 * the box can be enumerated as any of those three views. Update stores the rectangle's screen
 * corners once every point maps to the screen, and TryGetPoint reads that stored copy.
 * ReAssignCorners rebuilds the rectangle from a moved corner and its opposite corner, then writes
 * the new corners back through the tool points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Helpers;
using PelveNex.UI.UI.Viewing.Display;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
	public class BoundingBox : IEnumerable<IToolPointHandle>, IEnumerable<IProjectedPoint>, IEnumerable<IToolPoint>
	{
		#region Fields

		private readonly IEnumerable<IProjectedPoint> projectedPoints;
		private readonly IToolPoint[] toolPoints;
		private readonly IEnumerable<IToolPointHandle> toolPointHandles;
		private Point[] boundingBoxPoints;

		#endregion

		#region Constructors

		public BoundingBox([NotNull] IProjectedPoint[] projectedPoints, int sensitivity)
		{
			// Copied to an array so the wrapped points keep one fixed order; index i here is the
			// same corner index used in boundingBoxPoints.
			this.projectedPoints = projectedPoints.ToArray();
			toolPoints = this.projectedPoints.Select(x => new ToolPoint(x)).ToArray();
			// Each corner gets the shared tool point array, its own index and this box.
			var corners = toolPoints.Select((x, i) => new BoundingBoxCornerToolPoint(toolPoints, i, this)).ToArray();
			toolPointHandles = corners.Select(x => new ToolPointHandle(x, sensitivity)).ToArray();
		}

		#endregion

		#region Interfaces Impementations

		public IEnumerator<IToolPoint> GetEnumerator()
		{
			return ((IEnumerable<IToolPoint>)toolPoints).GetEnumerator();
		}

		IEnumerator<IProjectedPoint> IEnumerable<IProjectedPoint>.GetEnumerator()
		{
			return projectedPoints.GetEnumerator();
		}

		IEnumerator<IToolPointHandle> IEnumerable<IToolPointHandle>.GetEnumerator()
		{
			return toolPointHandles.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Only the typed enumerators are supported; enumerating without a type argument
			// throws.
			throw new NotSupportedException();
		}

		#endregion

		#region Methods
	
		/// <summary>
		/// Returns false with a default point until an Update has succeeded; after that, index must
		/// lie within the stored corners.
		/// </summary>
		public bool TryGetPoint(int index, out Point point)
		{
			if (boundingBoxPoints != null)
			{
				point = boundingBoxPoints[index];
				return true;
			}

			point = new Point();
			return false;
		}

		public void Update(DisplayArea displayArea, IProjectionContext context)
		{
            // An input image with zero width or height leaves the stored corners as they were.
            if (context.InputImageSize.Width.Equals(0) || context.InputImageSize.Height.Equals(0))
                return;

			var screenPoints = new Point[toolPoints.Length];
			// TakeWhile stops at the first point that cannot be mapped, so the count equals the
			// length only when every point maps; otherwise the previous corners are kept.
			if (toolPoints.TakeWhile((x, i) => x.TryGetScreenCoordinatesClampedToImage(displayArea, context, out screenPoints[i])).Count() == toolPoints.Count())
			{
				boundingBoxPoints = screenPoints.ToBoundingBoxPoints().ToArray();
			}
		}

		public void ReAssignCorners(DisplayArea displayArea, IProjectionContext context)
		{
			// Fills the stored corners on first use; if Update still fails, there is nothing to
			// reassign.
			if (boundingBoxPoints == null)
				Update(displayArea, context);

			if (boundingBoxPoints == null)
				return;

			for (int i = 0; i < boundingBoxPoints.Length; i++)
			{
				var previousMousePosition = boundingBoxPoints[i];

				Point mouseDownScreenPosition;
				toolPoints[i].TryComputeScreenCoordinates(displayArea, context, previousMousePosition, true, out mouseDownScreenPosition);
				Point handleScreenPosition;
				toolPoints[i].TryGetScreenCoordinates(displayArea, context, out handleScreenPosition);

				// A corner counts as moved when its stored position differs, by a squared distance
				// beyond the 0.0001 tolerance, from the position recomputed from it or from its
				// tool point's current screen position.
				double deltaHandles = (mouseDownScreenPosition - previousMousePosition).LengthSquared;
				if (MathHelper.IsDifferentThan(deltaHandles, 0, 0.0001) || MathHelper.IsDifferentThan((mouseDownScreenPosition - handleScreenPosition).LengthSquared, 0, 0.0001))
				{
					// Picks the opposite corner of a four-corner box, so corner 1 pairs with 3 and
					// corner 2 with 0; the first reprojection that succeeds ends the loop.
					int index = (i + 2) % 4;
					var oldMousePosition = boundingBoxPoints[index];
					if (ReprojectInternal(displayArea, context, mouseDownScreenPosition, oldMousePosition))
						break;
				}
			}
		}

		private bool ReprojectInternal(DisplayArea displayArea, IProjectionContext context, Point point1, Point point2)
		{
			Point tempPoint;
			var bbox = new Rect(point1, point2);
			// The new rectangle spans the moved corner and its opposite, and its corners replace
			// the stored ones even when the passes below fail.
			boundingBoxPoints = bbox.FromBoundingBox().ToArray();
			// The non-short-circuit & runs both passes, each stopping at its first failure, so
			// points are written back even if the mapping check fails; true only when both passes
			// cover every point.
			return
				toolPoints.TakeWhile((x, i) => x.TryComputeScreenCoordinates(displayArea, context, boundingBoxPoints[i], false, out tempPoint)).Count() == toolPoints.Length &
				toolPoints.TakeWhile((x, i) => x.TrySetFromScreenCoordinates(displayArea, context, boundingBoxPoints[i], true)).Count() == toolPoints.Length;
		}


	#endregion
	}
}
