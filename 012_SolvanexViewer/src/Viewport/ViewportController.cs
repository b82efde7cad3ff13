/*
 * Holds the viewer's zoom and its point of interest, which is stored in normalized 0..1
 * coordinates. Setting the point clamps it to the unit square and lets PointOfInterestChanging
 * handlers replace it through the ref argument. The new value is stored and announced only when
 * Raise returns false. Zoom is clamped to MinScale..MaxScale and is announced only when it
 * actually differs. The fit helpers compute a zoom that shrinks an oversized image to the
 * viewport.
 */
using System;
using System.Windows;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.Extensions;
using PelveNex.Helpers;

namespace Solvanex.Viewer.Viewport
{
	public class ViewportController : IViewportController
	{
		private const double MinScale = 0.01f;
		private const double MaxScale = 16;

		/// <summary>
		/// The unit square that bounds the normalized point of interest.
		/// </summary>
		private readonly Rect validArea = new Rect(0, 0, 1, 1);

		private Point pointOfInterest;
		private double zoom;

		public event CancellableValueChangedHandler<Point> PointOfInterestChanging;
		public event ValueChangedHandler<Point> PointOfInterestChanged;
		public event ValueChangedHandler<double> ScaleChanged;

		public Point PointOfInterest
		{
			get
			{
				return pointOfInterest;
			}

			set
			{
				var inputPointOfInterest = value.Clamp(validArea);
				if (!PointOfInterestChanging.Raise(pointOfInterest, ref inputPointOfInterest))
				{
					var oldValue = pointOfInterest;
					pointOfInterest = inputPointOfInterest;
					PointOfInterestChanged.Raise(oldValue, pointOfInterest);
				}
			}
		}

		public double Zoom
		{
			get
			{
				return zoom;
			}

			set
			{
				// A request of 40 is stored as 16, and one of 0 is stored as 0.01.
				var inputZoom = MathHelper.Clamp(value, MinScale, MaxScale);
				if (zoom.IsDifferentThan(inputZoom))
				{
					var oldValue = zoom;
					zoom = inputZoom;
					ScaleChanged.Raise(oldValue, zoom);
				}
			}
		}

		public bool IsFit { get; set; }

		public ViewportController()
			: this(new Point(0.5, 0.5), 1)
		{
		}

		/// <summary>
		/// Unlike the setters, which clamp, the constructor throws when either argument is outside
		/// its range.
		/// </summary>
		public ViewportController(Point pointOfInterest, double zoom = 1)
		{
			if (!validArea.Contains(pointOfInterest))
			{
				throw new ArgumentOutOfRangeException("pointOfInterest");
			}

			if (zoom < MinScale || zoom > MaxScale)
			{
				throw new ArgumentOutOfRangeException("zoom");
			}

			this.pointOfInterest = pointOfInterest;
			this.zoom = zoom;
		}

		/// <summary>
		/// True only when the image is larger than the viewport on at least one axis; a smaller
		/// image is never scaled up to fit.
		/// </summary>
		public bool CanFit(Size viewportSize, Size imageSize)
		{
			return imageSize.Width > viewportSize.Width || imageSize.Height > viewportSize.Height;
		}

		/// <summary>
		/// Takes the smaller of the two axis ratios so the whole image fits. For example, a 800x600
		/// viewport and a 1600x900 image give ratios 0.5 and 0.667, so the result is 0.5.
		/// </summary>
		public double GetFitZoomValue(Size viewportSize, Size imageSize)
		{
			if (!CanFit(viewportSize, imageSize))
			{
				return 1.0;
			}

			var zoomWidth = viewportSize.Width / imageSize.Width;
			return Math.Min(viewportSize.Height / imageSize.Height, zoomWidth);
		}

		/// <summary>
		/// IsFit switches between the computed fit zoom and the stored Zoom.
		/// </summary>
		public double GetZoomValue(Size viewportSize, Size imageSize)
		{
			return IsFit ? GetFitZoomValue(viewportSize, imageSize) : Zoom;
		}
	}
}
