/*
 * Keeps a handle at the midpoint of a line handle. Each time the line reports a position change,
 * the midpoint is recomputed, and dragging this handle forwards the offset to the line so the
 * whole line moves. Cleanup detaches the handler from the line's event.
 */
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PostSharp.Patterns.Contracts;

using Solvanex.Viewer.Interfaces;

namespace Solvanex.Viewer.Layers.Mask
{
	public class MiddlePointHandleViewModel : MaskHandleViewModelBase
	{
		private readonly LineHandleViewModel line;

		private Point position;

		public Point Position
		{
			get
			{
				return position;
			}
			set
			{
				if (position.IsDifferentThan(value, 0.0001))
				{
					position = value;
					RaisePositionChanged();
					// Visibility depends on the position, so its notification is raised here; the
					// IsVisible setter raises none itself.
					RaisePropertyChanged("IsVisible");
				}
			}
		}

		public override bool IsVisible
		{
			get
			{
				if (!isVisible)
				{
					return false;
				}
				// The handle is also hidden while it sits at the origin, which is where it stays
				// until the line first reports a position.
				return ((Vector)position).LengthSquared.IsDifferentThan(0.0, 0.0001);
			}
			set
			{
				isVisible = value;
			}
		}

		public double X
		{
			get
			{
				return position.X;
			}
		}

		public double Y
		{
			get
			{
				return position.Y;
			}
		}

		public MiddlePointHandleViewModel([NotNull] LineHandleViewModel lineHandle, IMouseCaptureService mouseCaptureService)
			: base(mouseCaptureService)
		{
			isVisible = true;
			line = lineHandle;
			RegisterEvents();
		}

		public override void Cleanup()
		{
			UnregisterEvents();
		}

		public override void Offset(Vector vector)
		{
			line.Offset(vector);
		}

		private void RaisePositionChanged()
		{
			RaisePropertyChanged<Point>(() => Position);
			RaisePropertyChanged<double>(() => X);
			RaisePropertyChanged<double>(() => Y);
		}

		private void RegisterEvents()
		{
			line.PositionChanged += OnLinePositionChanged;
		}

		private void UnregisterEvents()
		{
			line.PositionChanged -= OnLinePositionChanged;
		}

		private void OnLinePositionChanged(IMaskHandle lineHandle)
		{
			// The midpoint is the average of the two endpoints, so (100,0) and (100,400) give
			// (100,200).
			Position = ((Vector)line.Point1 + line.Point2).Scale(0.5);
		}
	}
}
