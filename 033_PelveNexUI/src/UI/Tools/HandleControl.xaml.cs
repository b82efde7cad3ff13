/*
 * Renders a tool handle by laying out this WPF control offscreen into a GPU texture and drawing it
 * as a sprite centred on the handle's screen point. Its bindable properties come from the
 * constructor's radii and from the wrapped IToolPointHandle's hover and selection flags. Draw
 * re-reads those flags on each call by resetting the data context. The texture lives in a field
 * across draws, and Dispose releases it.
 */
namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using PelveNex.Logger.Extension;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.GPU;
    using PelveNex.UI.UI.Viewing.Display;

    /// <summary>
    /// Interaction logic for HandleControl.xaml
    /// </summary>
    public partial class HandleControl : IDisposable
    {
        private readonly IToolPointHandle toolPointHandle;
        /// <summary>
        /// Unbounded layout size, so the control is measured at its own desired size rather than
        /// constrained.
        /// </summary>
        private readonly Size maxSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
        private Texture texture;

        public HandleControl(IToolPointHandle toolPointHandle, double innerRadius, double outerRadius)
        {
            if (toolPointHandle == null)
            {
                throw new ArgumentNullException("toolPointHandle");
            }

            if (innerRadius <= 0.0)
            {
                throw new ArgumentOutOfRangeException("innerRadius");
            }

            if (outerRadius <= 0.0)
            {
                throw new ArgumentOutOfRangeException("outerRadius");
            }

            // Equal radii are allowed and give a StrokeSize of 0.
            if (innerRadius > outerRadius)
            {
                throw new ArgumentException("innerRadius cannot be greater than outerRadius");
            }

            this.toolPointHandle = toolPointHandle;

            // Stores twice the given radii, so the bound values are diameters, while StrokeSize is
            // the ring width taken from the raw values: inner 4 and outer 6 give 8, 12 and 2.
            this.InnerRadius = innerRadius * 2.0;
            this.OuterRadius = outerRadius * 2.0;
            this.StrokeSize = outerRadius - innerRadius;

            this.InitializeComponent();
        }

        public void Dispose()
        {
            TextureHelper.DisposeTexture(ref this.texture);
        }

        public double InnerRadius { get; private set; }

        public double OuterRadius { get; private set; }

        public double StrokeSize { get; private set; }

        public bool IsOver
        {
            get
            {
                return this.toolPointHandle.IsMouseOver;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.toolPointHandle.IsSelected;
            }
        }

        public void Draw(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context)
        {
            Point point;
            // Takes the clamped screen point; if it cannot be projected, nothing is drawn and only
            // a debug message is logged.
            if (this.toolPointHandle.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point))
            {
                // Control do not implement INotifyPropertyChanged, so we need to this hack to force DataBinding refresh
                this.DataContext = null;
                this.DataContext = this;

                // The texture field is passed by ref and is the same one Dispose releases. If
                // layout or texture creation fails, nothing is drawn.
                if (TextureHelper.LayoutAndCreateTextureVisual(default(Thickness), new Rect(this.maxSize), this, ref this.texture))
                {
                    // Shifts by half the texture size so the sprite is centred on the point: point
                    // (100, 50) with a 24 by 24 texture draws at (88, 38).
                    float x = (float)(point.X - this.texture.Width / 2.0);
                    float y = (float)(point.Y - this.texture.Height / 2.0);
                    Transform2D transform = new Transform2D(new Vector2D(x, y));
                    if (!gpuConnection.DrawSprite(this.texture, transform))
                    {
                        Log.Helper.Image().Debug("HandleControl::Draw - Could not draw sprite");
                        return;
                    }
                }
                else
                {
                    Log.Helper.Image().Debug("HandleControl::Draw - Could not create texture visual");
                }
            }
            else
            {
                Log.Helper.Image().Debug("HandleControl::Draw - Could not project tool point");
            }
        }
    }
}
