/*
 * Holds a WPF element to be drawn over the image of a DisplayArea and turns it into a GPU texture
 * on demand. The Texture getter asks TextureHelper to build the texture, laying the visual out
 * inside the area's display rectangle with a margin of 10. It then keeps the result. Assigning a
 * new Visual disposes the kept texture, so the next read builds a texture from the new element.
 */
using System.Windows;
using System.Windows.Media;
using PelveNex.GPU;

namespace PelveNex.UI.UI.Viewing.Display
{
    /// <summary>
    /// Represents a WPF-based overlay displayed on top of the image in the display area.
    /// </summary>
    public class Overlay
    {
        #region Private members

        private readonly DisplayArea area;

        private FrameworkElement visual = new FrameworkElement();

        private Texture texture;

        #endregion

        public Overlay(DisplayArea area)
        {
            this.area = area;
        }

        /// <summary>
        /// The finalizer releases a texture still held when the overlay is collected.
        /// </summary>
        ~Overlay()
        {
            if (texture != null)
            {
                texture.Dispose();
                texture = null;
            }
        }

        public Texture Texture
        {
            get
            {
                // Returns null rather than a partial texture when TextureHelper reports failure.
                if
                (
                    !TextureHelper.CreateTextureIfRequired
                        (ref texture,
                        () => TextureHelper.LayoutAndCreateTextureVisual(new Thickness(10), area.DisplayRect, visual, ref texture)
                    )
                )
                    return null;
                
                return texture;
            }
        }

        public FrameworkElement Visual
        {
            get
            {
                return visual;
            }
            set
            {
                // The old texture shows the old element, so it is discarded before the swap.
                if (texture != null)
                {
                    texture.Dispose();
                    texture = null;
                }
                visual = value;
            }
        }
    }
}
