namespace PelveNex.UI.UI.Viewing.Tools
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using PelveNex.GPU;

    /// <summary>
    /// Stores preview tool context information.
    /// </summary>
    public class PreviewToolContext : IDisposable
    {
        private Texture toolTipTexture;
        /// <summary>
        /// Starts true so a fresh context shows its hint tooltip until the first non-middle click.
        /// </summary>
        private bool noClickYet = true;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewToolContext"/> class for the specifed display area.
        /// </summary>
        /// <param name="area">The display area.</param>
        public PreviewToolContext(PelveNex.UI.UI.Viewing.Display.DisplayArea area)
        {
            this.PtDown = default(System.Windows.Point);
            this.AreaDown = area;
            this.MouseButton = System.Windows.Forms.MouseButtons.None;     
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="PreviewToolContext"/> class(deterministic finalizable pool).
        /// Tooltips and others textures are released on context destruction. 
        /// </summary>
        ~PreviewToolContext()
        {
            // The texture is released only here or by SetTooltip; Dispose does nothing, so
            // disposing the context does not free the texture.
            if (this.toolTipTexture != null)
            {
                this.toolTipTexture.Dispose();
            }

            this.toolTipTexture = null;
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public virtual void Dispose()
        {
        }
       
        /// <summary>
        /// Gets or sets the display area associated with the context.
        /// </summary>
        public PelveNex.UI.UI.Viewing.Display.DisplayArea AreaDown { get; set; }

        /// <summary>
        /// Gets a value indicating whether the tooltip associated to the tool is currently displayed.
        /// </summary>
        public bool DisplayNoClickTooltip
        {
            get
            {
                if (!this.NoClickYet)
                {
                    return false;
                }

                if (this.Visual == null)
                {
                    return false;
                }

                // Throws if a null text was set through SetTooltip, because Length is read without
                // a null check.
                if (this.Visual.TooltipText.Text.Length == 0)
                {
                    return false;
                }

                return true;
            }
        }
        
        /// <summary>
        /// Gets or sets the mouse button associated with the current context.
        /// </summary>
        public MouseButtons MouseButton { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether there is no mouse click since the last mouse down event.
        /// </summary>
        public bool NoClickYet 
        {
            get
            {
                return this.noClickYet;
            }

            set
            {
                this.noClickYet = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the mouse point.
        /// </summary>
        public System.Windows.Point PtCurrent { get; set; }

        /// <summary>
        /// Gets or sets the mouse down point.
        /// </summary>
        public System.Windows.Point PtDown { get; set; }
       
        /// <summary>
        /// Gets the tooltip texture.
        /// </summary>
        public Texture ToolTipTexture
        {
            get
            {                
                // Builds the texture on first use. Visual must already be set through SetTooltip,
                // or the factory dereferences null.
                Display.TextureHelper.CreateTextureIfRequired(
                    ref this.toolTipTexture,
                    () => this.toolTipTexture = new Texture((int)this.Visual.ActualWidth, (int)this.Visual.ActualHeight, this.Visual));
                return this.toolTipTexture;
            }
        }
        
		private ToolTipVisual Visual { get; set; }
        
        /// <summary>
        /// Sets the tooltip.
        /// </summary>
        /// <param name="str">The string to display.</param>
        public void SetTooltip(string str)
        {
            // The disposed texture remains in the field; it is the texture helper's check that
            // decides whether it is rebuilt on next use.
            if (this.toolTipTexture != null)
            {
                this.toolTipTexture.Dispose();
            }

            if (this.Visual == null)
            {
                this.Visual = new ToolTipVisual();
            }

            this.Visual.TooltipText.Text = str;
            if (this.AreaDown != null)
            {
                this.UpdateTooltipRect();
            }
        }

        /// <summary>
        /// Updates the tooltip rect.
        /// </summary>
        /// <returns>The tooltip rectangle.</returns>
        public Rect UpdateTooltipRect()
        {
            Rect rect = new Rect();
            var area = this.AreaDown;
            if (area == null)
            {
                // With no area, an empty rectangle at the origin is returned and no texture is
                // built.
                return rect;
            }

            rect = area.DisplayRect;
            var margin = new Thickness(10.0);
         
            // message to display: compute texture infos and recompute if required on change
            if (PelveNex.UI.UI.Viewing.Display.TextureHelper.CreateTextureIfRequired(
                ref this.toolTipTexture,
                () => PelveNex.UI.UI.Viewing.Display.TextureHelper.LayoutAndCreateTextureVisual(
                    margin,
                    area.DisplayRect,
                    this.Visual,
                    ref this.toolTipTexture)))
            {
                // The position and size are adjusted when the texture already exists or was created
                // in this call; only when it can't be made is the whole display rectangle returned.
                rect.X += margin.Left;
                rect.Y += margin.Top;
                rect.Width = this.Visual.ActualWidth;
                rect.Height = this.Visual.ActualHeight;
            }

            return rect;
        }
    }
}
