/*
 * Creates the shared keystoning preview tools once, in the static constructor: a horizon tool, a
 * vertical parallel tool and a rectangle tool, each exposed as a settable static property.
 */
using Solvanex.Correction.Keystoning.PreviewTools;

namespace Solvanex.Correction.Keystoning.PreviewTools
{
    public static class KeystoningTools
    {
        static KeystoningTools()
        {
            HorizonTool = new HorizonPreviewTool();
            ParallelVTool = new ParallelPreviewTool(true);
            RectangleTool = new RectanglePreviewTool();
        }

        public static HorizonPreviewTool HorizonTool { get; set; }

        public static ParallelPreviewTool ParallelVTool { get; set; }

        public static ParallelPreviewTool ParallelHTool { get; set; }

        public static RectanglePreviewTool RectangleTool { get; set; }
    }
}
