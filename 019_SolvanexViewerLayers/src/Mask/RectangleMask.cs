/*
 * Holds a rectangle as a frozen geometry and publishes its shape as that rectangle minus an
 * exclusion rectangle. Enable excludes a zero-size rectangle, which leaves the shape whole.
 * Disable excludes the unit square, which removes all of any rectangle lying inside 0..1
 * coordinates. Every Update, Enable or Disable rebuilds the combined geometry under the lock and
 * then raises Changed.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Solvanex.Viewer.Interfaces;

namespace Solvanex.Viewer.Layers.Mask
{
	public class RectangleMask : IMask
	{
		private readonly RectangleGeometry enableRectangle;

		private readonly RectangleGeometry disableRectangle;

		private readonly object locker = new object();

		private System.Windows.Media.CombinedGeometry combinedGeometry;

		private RectangleGeometry excludeGeometry;

		private PathGeometry path;

		public Geometry Shape
		{
			get
			{
				return combinedGeometry;
			}
		}

		public Rect Bounds
		{
			get
			{
				return path.Bounds;
			}
		}

		public event Action Changed;

		public RectangleMask(Rect rect)
		{
			enableRectangle = new RectangleGeometry(new Rect(0.0, 0.0, 0.0, 0.0));
			disableRectangle = new RectangleGeometry(new Rect(0.0, 0.0, 1.0, 1.0));
			// Frozen geometries are immutable, so the same two instances can be reused in every
			// combined geometry and read from other threads.
			enableRectangle.Freeze();
			disableRectangle.Freeze();
			Update(rect);
		}

		internal void Disable()
		{
			lock (locker)
			{
				excludeGeometry = disableRectangle;
				UpdateGeometry();
			}
		}

		internal void Enable()
		{
			lock (locker)
			{
				excludeGeometry = enableRectangle;
				UpdateGeometry();
			}
		}

		internal void Update(Rect newRect)
		{
			lock (locker)
			{
				PathGeometry geometry = new PathGeometry();
				if (!newRect.IsEmpty)
				{
					// The figure keeps its default start point at the origin and runs through the
					// four corners before closing; the false argument leaves each edge unstroked.
					PathFigure figure = new PathFigure();
					figure.IsClosed = true;
					figure.Segments.Add(new LineSegment(newRect.TopLeft, false));
					figure.Segments.Add(new LineSegment(newRect.TopRight, false));
					figure.Segments.Add(new LineSegment(newRect.BottomRight, false));
					figure.Segments.Add(new LineSegment(newRect.BottomLeft, false));
					geometry.Figures.Add(figure);
				}
				// A rectangle that is Rect.Empty produces a path with no figures at all.
				geometry.Freeze();
				path = geometry;
				UpdateGeometry();
			}
		}

		private void RaiseChanged()
		{
			this.Changed?.Invoke();
		}

		private void UpdateGeometry()
		{
			System.Windows.Media.CombinedGeometry geometry = new System.Windows.Media.CombinedGeometry(GeometryCombineMode.Exclude, path, excludeGeometry);
			geometry.Freeze();
			combinedGeometry = geometry;
			RaiseChanged();
		}
	}
}
