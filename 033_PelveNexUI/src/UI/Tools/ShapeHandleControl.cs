namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using PelveNex.GPU;
    using PelveNex.Logger.Extension;
    using GPU = PelveNex.GPU;
    using PelveNex.UI.UI.Viewing.Display;

    /// <summary>
    /// A handle with a Shape
    /// </summary>
    /// <typeparam name="TShape">Type of the shape of the handle</typeparam>
    public class ShapeHandleControl<TShape> : IDisposable where TShape : Shape, new()
    {
        private readonly IToolPointHandle toolPointHandle;
        private readonly Size size;

        /// <summary>
        /// The shape and its texture are built lazily in Draw and dropped whenever Fill or Stroke
        /// changes.
        /// </summary>
        private Shape handle;
        private Texture texture;

        private Brush fill;
        private Brush stroke;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeHandleControl{TShape}"/> class.
        /// </summary>
        /// <param name="toolPointHandle">The tool point handle.</param>
        /// <param name="size">The size.</param>
        /// <exception cref="ArgumentNullException">toolPointHandle is null.</exception>
        public ShapeHandleControl([PostSharp.Patterns.Contracts.NotNull] IToolPointHandle toolPointHandle, Size size)
        {
            this.toolPointHandle = toolPointHandle;
            this.size = size;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Only the texture is released here; the cached shape is kept.
            TextureHelper.DisposeTexture(ref this.texture);
        }

        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        /// <value>The fill.</value>
        public Brush Fill
        {
            get
            {
                return this.fill;
            }

            set
            {
                this.fill = value;
                // Clearing the shape and the texture makes the next Draw rebuild both with the new
                // brush. Assigning the same brush also causes a rebuild.
                this.handle = null;
                TextureHelper.DisposeTexture(ref this.texture);
            }
        }

        /// <summary>
        /// Gets or sets the stroke.
        /// </summary>
        /// <value>The stroke.</value>
        public Brush Stroke
        {
            get
            {
                return this.stroke;
            }

            set
            {
                this.stroke = value;
                // As with Fill, the next Draw rebuilds the shape and texture with the new stroke.
                this.handle = null;
                TextureHelper.DisposeTexture(ref this.texture);
            }
        }

        /// <summary>
        /// Only draw the handle if it is inside the image
        /// </summary>
        public bool IsClampedToImage { get; set; }

        /// <summary>
        /// Draws the specified GPU.
        /// </summary>
        /// <param name="gpuConnection">The GPU.</param>
        /// <param name="displayArea">The display area.</param>
        /// <param name="context">The settings.</param>
        /// <exception cref="ArgumentNullException">gpuConnection is null.</exception>
        /// <exception cref="ArgumentNullException">displayArea is null.</exception>
        /// <exception cref="ArgumentNullException">context is null.</exception>
        public void Draw([PostSharp.Patterns.Contracts.NotNull] GPU.Connection gpuConnection, [PostSharp.Patterns.Contracts.NotNull] DisplayArea displayArea, [PostSharp.Patterns.Contracts.NotNull] LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            Point screenPoint;

            // With IsClampedToImage set, the position comes from the clamped lookup. In both cases
            // a false result skips drawing without logging.
            bool valid = this.IsClampedToImage ? this.toolPointHandle.TryGetScreenCoordinatesClampedToImage(displayArea, context, out screenPoint)
                : this.toolPointHandle.TryGetScreenCoordinates(displayArea, context, out screenPoint);

            if (valid)
            {
                // The shape is stored so later draws reuse it until a brush changes.
                this.handle = this.CreateHandleIfNeeded();
                // The texture size truncates the handle size, so 9.7 by 9.7 gives a 9 by 9
                // texture.
                TextureHelper.CreateTextureIfRequired(ref this.texture, () => { this.texture = new Texture((int)this.size.Width, (int)this.size.Height, this.handle); });

                if (this.texture.IsValid)
                {
                    // This centres the sprite on the point, rounded to a whole pixel. Example: X
                    // 50.3 with width 9 gives 45.8, which is drawn at 46.
                    float x = (float)Math.Round(screenPoint.X - (this.texture.Width / 2d));
                    float y = (float)Math.Round(screenPoint.Y - (this.texture.Height / 2d));
                    Transform2D transform = new Transform2D(new Vector2D(x, y));
                    if (!gpuConnection.DrawSprite(this.texture, transform))
                    {
                        // A failed draw is only logged at debug level; nothing is thrown.
                        PelveNex.Logger.Extension.Log.Helper.Image().Debug("ShapeHandleControl::Draw - Could not draw sprite");
                    }
                }
                else
                {
                    PelveNex.Logger.Extension.Log.Helper.Image().Debug("ShapeHandleControl::Draw - Could not create texture visual");
                }
            }
        }

        private Shape CreateHandleIfNeeded()
        {
            Shape result = this.handle;
            if (result == null)
            {
                TShape tempShape = new TShape();
                tempShape.Width = this.size.Width;
                tempShape.Height = this.size.Height;
                tempShape.Opacity = 1.0;
                tempShape.Fill = this.Fill;
                // The stroke thickness is fixed at one, whatever the handle size.
                tempShape.StrokeThickness = 1;
                tempShape.Stroke = this.Stroke;
                result = tempShape;
            }

            return result;
        }
    }
}
