/*
 * Holds one tile of the grid: an area with a non-negative origin and positive size, painted by an
 * ImageBrush built from the given image source.
 */
using PostSharp.Patterns.Contracts;
using System;
using System.Windows;
using System.Windows.Media;
using Solvanex.Viewer.Interfaces.TileGrid;

namespace Solvanex.Viewer.TileGrid
{
	public class ImageTile : ITile
	{
		public ImageTile(Rect area, [NotNull] ImageSource imageSource)
		{
			if (area.X < 0 || area.Y < 0)
			{
				throw new ArgumentException("Position must not be negative");
			}
			if (area.IsEmpty || area.Width <= 0 || area.Height <= 0)
			{
				throw new ArgumentException("Size must not be empty");
			}

			Area = area;
			Brush = new ImageBrush(imageSource);
		}

		public Rect Area { get; }
		public Brush Brush { get; }
	}
}
