/*
 * Represents an ellipse stored in normalized input-image coordinates and shown in the output image
 * of a projection context. Reads project the stored ellipse from input to output and scale it by
 * the zoom manager's image size. Edits go the other way: they change the absolute output ellipse,
 * normalize it and project it back before overwriting the stored fields. PointA and PointB are
 * projected points built over this ellipse, and a subclass can change how the projection is
 * obtained by overriding TryGetNormalizedEllipse.
 */
using System;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.Extensions;
using PelveNex.UI.UI.ZoomManager;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
    public class ProjectedEllipse : IProjectedEllipse
	{
		#region Fields

		protected readonly INormalizedEllipse normalizedEllipse;
		/// <summary>
		/// Drag state: the absolute center when the current drag began, and the screen mouse-down
		/// point that started that drag.
		/// </summary>
		private Point initialAbsoluteImageCenter;
		private Point screenMouseDownPoint;

		#endregion

		#region Constructors

		public ProjectedEllipse([NotNull] INormalizedEllipse normalizedEllipse, ZoomManager.ZoomManager zoomManager)
		{
			this.normalizedEllipse = normalizedEllipse;
			this.PointA = new ProjectedEllipsePoint(this, zoomManager, true);
			this.PointB = new ProjectedEllipsePoint(this, zoomManager, false);
		}

		#endregion

		#region Interfaces Impementations

		public IProjectedPoint PointA { get; }

		public IProjectedPoint PointB { get; }

		#endregion

		#region Methods

		/// <summary>
		///   Performs the source area calculation
		/// </summary>
		/// <param name="zoomManager"></param>
		/// <param name="projectionContext"></param>
		/// <returns>The computed area</returns>
		public double GetArea(ZoomManager.ZoomManager zoomManager, IProjectionContext projectionContext)
		{
			// Area in output image pixels, π·a·b, so radii 10 and 5 give about 157.08; a failed
			// projection also returns 0.
			IAbsoluteEllipse absEllipse;
			return TryGetAbsoluteEllipse(zoomManager, projectionContext, out absEllipse)
				? Math.PI*absEllipse.RadiusA*absEllipse.RadiusB : 0.0;
		}

		public bool TryGetAbsoluteEllipse([NotNull] ZoomManager.ZoomManager zoomManager, [NotNull] IProjectionContext context, out IAbsoluteEllipse outputAbsoluteEllipse)
		{
			INormalizedEllipse projectedEllipseFromSourceImage;
			if (this.TryGetNormalizedEllipse(context, out projectedEllipseFromSourceImage))
			{
				var size = zoomManager.ImageSize;
				// The image size is truncated to whole pixels before denormalizing.
				outputAbsoluteEllipse = projectedEllipseFromSourceImage.Denormalize((int)size.Width, (int)size.Height);
				return true;
			}

			outputAbsoluteEllipse = null;
			return false;
		}

		public bool TryMoveFromScreenCoordinates(PelveNex.UI.UI.Viewing.Display.DisplayArea displayArea, IProjectionContext context, Point screenMousePoint, Vector delta, bool clampToBorders)
		{
            IAbsoluteEllipse absoluteEllipse;
            if (!this.TryGetAbsoluteEllipse(displayArea.ZoomManager, context, out absoluteEllipse))
                return false;

			// The mouse-down point is recovered as the current position minus the total delta;
			// when it changes, a new drag has begun and the center is captured once, so later
			// moves are measured from that start rather than added up.
			var newScreenMouseDownPoint = screenMousePoint - delta;
			if (newScreenMouseDownPoint != this.screenMouseDownPoint)
			{
				this.initialAbsoluteImageCenter = absoluteEllipse.Center;
				this.screenMouseDownPoint = newScreenMouseDownPoint;
			}

			var size = displayArea.ZoomManager.ImageSize;

			Point inputAbsoluteCoordinates = new Point();
			Point zoomManagerMouseDown = new Point();
			displayArea.ZoomManager.ScreenToImage(screenMousePoint, ref inputAbsoluteCoordinates);
			displayArea.ZoomManager.ScreenToImage(this.screenMouseDownPoint, ref zoomManagerMouseDown);
			// Moves the starting center by the drag offset in image coordinates, clamped to the
			// image rectangle from (0,0); a start center (100,100), a mouse-down mapping to
			// (50,50) and a current point mapping to (60,45) give (110,95).
			absoluteEllipse.Center = (this.initialAbsoluteImageCenter + (inputAbsoluteCoordinates - zoomManagerMouseDown)).Clamp(new Rect(size));

			var normalizedCenter = absoluteEllipse.Normalize((int)size.Width, (int)size.Height);
			INormalizedEllipse transformedNormalized;
			// Projects from output back to input; all four fields are copied, so the radii and
			// angle may also change through the projection.
			if (context.TryProject(context.OutputImageId, normalizedCenter, context.InputImageId, out transformedNormalized))
			{
				normalizedEllipse.Center = transformedNormalized.Center;
				normalizedEllipse.RadiusA = transformedNormalized.RadiusA;
				normalizedEllipse.RadiusB = transformedNormalized.RadiusB;
				normalizedEllipse.Angle = transformedNormalized.Angle;
				return true;
			}

			return false;
		}


		public bool TryUpdateEllipseSettings([NotNull] ZoomManager.ZoomManager zoomManager, [NotNull] IProjectionContext context, double? radiusA, double? radiusB, double angle)
		{
			IAbsoluteEllipse absEllipse;
			if (TryGetAbsoluteEllipse(zoomManager, context, out absEllipse))
			{
				// A null radius keeps the current absolute value, while the angle is always
				// replaced.
				if (radiusA.HasValue)
					absEllipse.RadiusA = radiusA.Value;

				if (radiusB.HasValue) 
					absEllipse.RadiusB = radiusB.Value;

				absEllipse.Angle = angle;
				var inputNormalized = absEllipse.Normalize((int)zoomManager.ImageSize.Width, (int)zoomManager.ImageSize.Height);

				INormalizedEllipse projectedNormalizedEllipse;
				if (context.TryProject(context.OutputImageId, inputNormalized, context.InputImageId, out projectedNormalizedEllipse))
				{
					Point projectedCenter, projectedPointA, projectedPointB;
					// Radii are measured as distances from the projected center to the axis
					// points, and GetPoints may rewrite angle through ref before it is stored.
					projectedNormalizedEllipse.GetPoints(ref angle, out projectedCenter, out projectedPointA, out projectedPointB);
					this.normalizedEllipse.RadiusA = (projectedPointA - projectedCenter).Length;
					this.normalizedEllipse.RadiusB = (projectedPointB - projectedCenter).Length;
					this.normalizedEllipse.Center = projectedCenter;
					this.normalizedEllipse.Angle = angle;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Base projection from the input image to the output image; CachedProjectedEllipse
		/// overrides it to reuse earlier results.
		/// </summary>
		protected virtual bool TryGetNormalizedEllipse(IProjectionContext projectionContext, out INormalizedEllipse projectedNormalizedEllipse)
		{
			if (projectionContext.TryProject(projectionContext.InputImageId, this.normalizedEllipse, projectionContext.OutputImageId, out projectedNormalizedEllipse))
				return true;

			projectedNormalizedEllipse = null;
			return false;
		}
		#endregion
	}
}
