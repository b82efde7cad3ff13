/*
 * Per-area context returned by NoisePreviewTool.CreateContext; it adds nothing to the base context
 * built from the area.
 */
using PelveNex.UI.Viewing.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;

namespace Solvanex.Correction.Noise.PreviewTool
{
    public class NoiseToolContext : PreviewToolContext
    {
        #region Constructors
        public NoiseToolContext(DisplayArea area)
            : base(area)
        {
        }
        #endregion
    }
}
