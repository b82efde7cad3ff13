/*
 * Represents one dust target: a diameter plus an ordered list of points. Two targets are equal
 * when both the diameter and the points match in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Solvanex.Correction.Dust
{
	public class DustTarget
	{
		public DustTarget(int diameter)
			: this(Enumerable.Empty<Point>(), diameter)
		{
		}

		public DustTarget(IEnumerable<Point> points, int diameter)
		{
			if (points == null)
				throw new ArgumentNullException("points");

			// Copies the given points, so later changes to the caller's sequence do not reach this
			// target.
			Points = new List<Point>(points);
			Diameter = diameter;
		}

		public int Diameter { get; set; }

		public IList<Point> Points { get; private set; }

		public override bool Equals(object obj)
		{
			DustTarget other = obj as DustTarget;
			if (other == null)
				return false;

			if (Diameter != other.Diameter)
				return false;

			// Order matters here: the points (1,1),(2,2) do not equal the points (2,2),(1,1).
			return Points.SequenceEqual(other.Points);
		}
	}
}
