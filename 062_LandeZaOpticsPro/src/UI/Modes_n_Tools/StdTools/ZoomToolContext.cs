namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools
{
    using LandeZa.OpticsPro.Properties;
    using PelveNex.UI.UI.Viewing.Tools;
    using System.Windows;
    using PelveNex.UI.UI.Viewing.Display;

    /// <summary>
    /// context de l outil de zoom souris.
    /// </summary>
    public class ZoomToolContext : PreviewToolContext
    {
        /// <summary>
        /// flag indiquant la reception du mouse down.
        /// </summary>
        public bool m_fMouseDownReceived;

        /// <summary>
        /// Point Image de fin  Image coordinate for the mouse up (used for zoom in the zoom tool).
        /// </summary>
        public Point m_ptCurrentImage;

        /// <summary>
        /// Point Image d'origine  Image coordinate for the mouse down.
        /// </summary>
        public Point m_ptDownImage;

        /// <summary>
        /// point souris clippé  Clipped mouse coordinate.
        /// </summary>
        public Point m_ptMousePtClipped;

        /// <summary>
        /// coordonnée point viewport au départ viewport  at beginning.
        /// </summary>
        public Point m_ptViewportStart;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomToolContext"/> class.
        /// </summary>
        /// <param name="i_ptViewport">coordonnée viewport.</param>
        /// <param name="i_area">area.</param>
        public ZoomToolContext(Point i_ptViewport, DisplayArea i_area) : base(i_area)
        {
            m_ptViewportStart = i_ptViewport;
        }
    }
}
