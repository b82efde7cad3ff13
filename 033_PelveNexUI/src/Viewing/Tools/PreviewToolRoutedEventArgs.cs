/*
 * Routed event arguments carrying a preview tool, its context and a tracking flag. The three
 * constructors match the parameterless, event and event-plus-source forms of RoutedEventArgs, each
 * then storing the payload through Init.
 */
using System.Windows;
using UI2D = PelveNex.UI.UI.Viewing.Tools;

namespace PelveNex.UI.Viewing.Tools
{
    public class PreviewToolRoutedEventArgs : RoutedEventArgs
    {
        public PreviewToolRoutedEventArgs(UI2D.PreviewToolContext context, bool tracking, UI2D.PreviewTool tool)
        {
            this.Init(context, tracking, tool);
        }

        public PreviewToolRoutedEventArgs(UI2D.PreviewToolContext context, bool tracking, UI2D.PreviewTool tool, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.Init(context, tracking, tool);
        }

        public PreviewToolRoutedEventArgs(UI2D.PreviewToolContext context, bool tracking, UI2D.PreviewTool tool, RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
            this.Init(context, tracking, tool);
        }

        public UI2D.PreviewToolContext Context { get; private set; }

        public UI2D.PreviewTool Tool { get; private set; }

        public bool Tracking { get; private set; }

        /// <summary>
        /// Protected so derived argument types can reuse it; each call overwrites all three values,
        /// and the private setters leave it as the only writer.
        /// </summary>
        protected void Init(UI2D.PreviewToolContext context, bool tracking, UI2D.PreviewTool tool)
        {
            this.Context = context;
            this.Tool = tool;
            this.Tracking = tracking;
        }
    }
}
