/*
 * A horizontal menu row with an icon first and text last. Each property setter reuses the matching
 * child if it is already in place, or creates one, so the two can be set in either order.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using PelveNex.UI;

namespace LandeZa.OpticsPro.UI
{
	public class RotationItemStackPanel : StackPanel
	{
		/// <summary>
		/// this() runs first, so the panel is horizontal before any child is added.
		/// </summary>
		public RotationItemStackPanel(string i_bmp, string i_text):
			this()
		{
			this.BmpUri = i_bmp;
			this.TextString = i_text;
		}
		public RotationItemStackPanel()
		{
			this.Orientation = Orientation.Horizontal;
		}
		public string BmpUri
		{
			set
			{
				string fullPath = value;
				if ( !fullPath.StartsWith("pack://application:,,,") )
				{
					fullPath = string.Format("pack://application:,,,{0}", value);
				}

				Uri uri = new Uri( fullPath );
				fullPath = null;

				BitmapImage bmp = new BitmapImage( uri );
				uri = null;

				Image imgEl = null;
				if(this.Children.Count == 0)
				{
					imgEl = new Image();
					this.Children.Add( imgEl );
				}
				else
				{
					// The image is kept at index 0. If the first child is the text, a new Image is
					// inserted before it.
					imgEl = this.Children[0] as Image;
					if(imgEl == null)
					{
						imgEl = new Image();
						this.Children.Insert( 0, imgEl );
					}
				}

				imgEl.VerticalAlignment = VerticalAlignment.Center;
				imgEl.Source = bmp;
				// The element is sized to the bitmap's pixel dimensions instead of scaling with
				// the row.
				imgEl.Width = bmp.PixelWidth;
				imgEl.Height = bmp.PixelHeight;
				imgEl = null;

				bmp = null;
			}
		}
		public string TextString
		{
			set
			{
				TextBlock tbEl = null;
				if(Children.Count == 0)
				{
					tbEl = new TextBlock();
					Children.Add( tbEl );
				}
				else
				{
					// The text is kept as the last child. If that child is the image, a new
					// TextBlock is appended after it.
					tbEl = Children[Children.Count - 1] as TextBlock;
					if(tbEl == null)
					{
						tbEl = new TextBlock();
						Children.Add( tbEl );
					}
				}

				tbEl.VerticalAlignment = VerticalAlignment.Center;
 				tbEl.Text = value;
				// The 6-unit left margin spaces the text from the icon.
				tbEl.Margin = new Thickness(6, 0, 0, 0 );
			}
		}
	}
}
