/*
 * A routed command that carries either an absolute zoom or an integer zoom step. Optional key
 * gestures are copied into InputGestures.
 */
using System.Collections.Generic;

using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools
{
	public class ZoomRoutedCommand : RoutedCommand
	{
		public ZoomRoutedCommand(double zoom, IEnumerable<InputGesture> gestureList)
		{
			this.zoom = zoom;
			if (gestureList != null)
			{
				foreach (InputGesture gesture in gestureList)
				{
					this.InputGestures.Add(gesture);
				}
			}
		}

		public ZoomRoutedCommand(double zoom) :
			this(zoom, null)
		{
		}

		/// <summary>
		/// The step constructors store zoom 0.0. C# picks them for integer arguments, so new
		/// ZoomRoutedCommand(+1) is a step, while +1.0 is an absolute zoom.
		/// </summary>
		public ZoomRoutedCommand(int variation, IEnumerable<InputGesture> gestureList) :
			this(0.0, gestureList)
		{
			this.zoomVariation = variation;
		}

		public ZoomRoutedCommand(int variation) :
			this(variation, null)
		{
		}

		public bool IsVariation
		{
			// A step of 0 reads as an absolute command with zoom 0.0.
			get { return this.zoomVariation != 0; }
		}

		public int Variation
		{
			get { return this.zoomVariation; }
		}

		public double Zoom
		{
			get { return this.zoom; }
		}

		private readonly double zoom;
		private readonly int zoomVariation;
	}
}
