/*
 * Draws a label reading "W x H px", plus a ratio name when the provider has one, into a GPU
 * texture that a preview can display. The texture is cached and rebuilt only when the text
 * changes. Dispose releases it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using Solvanex.Correction.Crop.Interfaces;

namespace Solvanex.Correction.Crop.PreviewTools
{
    /// <summary>
    /// Interaction logic for CropSizeLabel.xaml
    /// </summary>
    public partial class CropSizeLabel : Border, IDisposable
    {
        /// <summary>
        /// Unbounded size, so layout measures the label to its text rather than to a container.
        /// </summary>
        private readonly Size maxSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
        private Texture texture;
        private readonly ICropRatioProvider cropRatioProvider;

        public CropSizeLabel(ICropRatioProvider cropRatioProvider)
        {
            if (cropRatioProvider == null)
            {
                throw new ArgumentNullException("cropRatioProvider");
            }
            this.cropRatioProvider = cropRatioProvider;
            InitializeComponent();
        }

        #region IDisposable Members

        public void Dispose()
        {
            TextureHelper.DisposeTexture(ref texture);
        }

        #endregion

        /// <summary>
        /// The same texture instance is returned while the text stays the same, and it is recreated
        /// by reference after re-layout. Sizes are rounded to whole pixels by the {0:0} format.
        /// </summary>
        public Texture GetTexture(double width, double height)
        {
            var ratioValue = cropRatioProvider.GetRatioAsText((float)(width / height));

            string text = string.IsNullOrEmpty(ratioValue) ?
                string.Format("{0:0} x {1:0} px", width, height) : string.Format("{0:0} x {1:0} px ({2})", width, height, ratioValue);

            if (text != TextBlock.Text)
            {
                TextBlock.Text = text;
                TextureHelper.LayoutAndCreateTextureVisual(new Thickness(0), new Rect(maxSize), this, ref texture);
            }
            return texture;
        }
    }
}
