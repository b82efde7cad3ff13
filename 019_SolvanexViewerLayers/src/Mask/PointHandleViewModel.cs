/*
 * A draggable point handle: Offset shifts the stored point by the drag vector and, like the
 * Position setter, raises PositionChanged and then notifications for Position, X and Y.
 */
using System.Windows;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Viewer.Layers.Mask
{
	public class PointHandleViewModel : MaskHandleViewModelBase
	{
		private Point position;

		public Point Position
		{
			get
			{
				return position;
			}
			set
			{
				// This is an exact comparison with no tolerance; setting an equal point raises
				// nothing.
				if (position != value)
				{
					position = value;
					RaisePositionChanged();
				}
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

		public PointHandleViewModel(Point point, IMouseCaptureService mouseCaptureService)
			: base(mouseCaptureService)
		{
			position = point;
		}

		public override void Offset(Vector vector)
		{
			position.Offset(vector.X, vector.Y);
			RaisePositionChanged();
		}

		private void RaisePositionChanged()
		{
			OnPositionChanged(this);
			RaisePropertyChanged<Point>(() => Position);
			RaisePropertyChanged<double>(() => X);
			RaisePropertyChanged<double>(() => Y);
		}
	}
}
