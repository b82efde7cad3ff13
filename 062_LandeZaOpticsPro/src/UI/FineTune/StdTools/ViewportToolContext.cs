namespace LandeZa.OpticsPro.UI.FineTune.StdTools
{
    using System.Windows;

    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Tools;
    using System.Windows.Forms;

    /// <summary>
    /// le context de l'outil de viewport tool.
    /// </summary>
    public class ViewportToolContext : PreviewToolContext
    {           
         /// <summary>
        /// Initializes a new instance of the <see cref="ViewportToolContext"/> class.
        /// </summary>
        /// <param name="zoomStart">zoomStart.</param>
        /// <param name="pointViewport">pointViewport.</param>
        /// <param name="area">area.</param>
        public ViewportToolContext(double zoomStart, Point pointViewport, DisplayArea area) : base (area)
        {
           // The values passed here are placeholders until a press overwrites them with the real
           // start state.
           this.PointViewportStart = pointViewport;
           this.ZoomStart = zoomStart;
        }
       
        /// <summary>
        /// Gets or sets le point d'origine dans l'image.
        /// </summary>
        public Point PointDownImage { get; set; }

        /// <summary>
        /// Gets or sets le point d'origine du viewport.
        /// </summary>
        public Point PointViewportStart { get; set; }
        
        /// <summary>
        /// Gets or sets le zoow du viewport  au début.
        /// </summary>
        public double ZoomStart { get; set; }

        /// <summary>
        /// met  jour la position.
        /// </summary>
        /// <param name="point">point souris.</param>
        /// <param name="area">area.</param>
        /// <param name="button">button.</param>
        public void Update(Point point, DisplayArea area, MouseButtons button)
        {
            // Only the tracking of the current point and button (033's PreviewToolContext has no Update).
            PtCurrent = point;
            MouseButton = button;
        }
    }
}
