/*
 * Prepares the preview for picking a white-balance color: construction swaps the display area's
 * preview over to an as-shot correction filter and turns tool filtering on. It also exposes the
 * pick radius, which is read from application settings on each access.
 */
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using System.Windows;
using PelveNex.UI.UI.Viewing;
using Solvanex.Correction.WhiteBalance.Properties;
using Solvanex.Correction.Common.CorrectionFilters;

namespace Solvanex.Correction.WhiteBalance.PreviewTools
{
    public class WB_PickColorToolContext : PreviewToolContext
    {
        /// <summary>
        /// Image point, starting at (0, 0).
        /// </summary>
        public Point m_ptImageAsShot;

        public WB_PickColorToolContext(DisplayArea i_area)
            : base(i_area)
        {
            i_area.ViewerContext.SetToolPreviewFilter(new AsShotCorrectionFilter("WB_PickColorToolContext"));
            i_area.UseToolFilter = true;
            m_ptImageAsShot = new Point();

            m_ptImageAsShot.X = 0;
            m_ptImageAsShot.Y = 0;
        }

        public uint Radius
        {
            get
            {
                return Settings.Default.PickColorRadius;
            }
        }
    }
}
