/*
 * Holds a preview tool and its context, set once by the constructor and read-only afterwards, so
 * both can travel as one command parameter object.
 */
using UIInterfaces = PelveNex.UI.Interfaces;
using UIViewingTools = PelveNex.UI.UI.Viewing.Tools;

namespace PelveNex.UI.Viewing.Tools
{
    public class PreviewToolCommandParameters
    {
        public PreviewToolCommandParameters(UIInterfaces.IPreviewTool tool, UIViewingTools.PreviewToolContext context)
        {
            this.Tool = tool;
            this.Context = context;
        }

        public UIViewingTools.PreviewToolContext Context { get; private set; }

        public UIInterfaces.IPreviewTool Tool { get; private set; }
    }
}
