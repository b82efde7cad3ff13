namespace Solvanex.Correction.WhiteBalance.PreviewTools
{
    using System.Windows;

    using PelveNex.UI.UI.GPU;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Tools;

    /// <summary>
    /// The context for the WhiteBalancePickColorTool
    /// </summary>
    public class WhiteBalancePickColorToolContext : PreviewToolContext
    {
        public WhiteBalancePickColorToolContext(DisplayArea area) 
            : base(area)
        {
        }

        /// <summary>
        /// Gets the picking radius ("0 (Single Pixel)", "1 (3x3 pixels)" or "2 (5x5 pixels)")
        /// </summary>
        public uint Radius
        {
            // Read from the user settings on every access, so a changed radius applies to the next
            // pick.
            get { return Properties.Settings.Default.PickColorRadius; }
        }

        /// <summary>
        /// Gets or sets coordinate for display image area
        /// </summary>
        public Point OutputImagePoint { get; set; }
    }
}
