namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.ViewportTool
{
    using System.Windows;
    using System.Windows.Media;

    using LandeZa.OpticsPro.Properties;

    using PelveNex.UI.Controls;
    using PelveNex.UI.UI.Controls;
    using PelveNex.UI.UI.GPU;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Modes;
    using PelveNex.UI.UI.Viewing.Tools;
    using PelveNex.UI.Viewing.Modes;
    using LandeZa.OpticsPro.UI.FineTune.StdTools;

    /// <summary>
    /// outil viewport.
    /// </summary>
    public class ViewportTool : PreviewTool
    {
        /// <summary>
        /// event for change viewpoint.
        /// </summary>
        public static readonly RoutedEvent ChangeViewportEvent = EventManager.RegisterRoutedEvent(
                       "ChangeViewportEvent",
                       RoutingStrategy.Bubble,
                       typeof(ChangeViewportEventHandler),
                       typeof(ViewportTool));
        /// <summary>
        /// One cursor built once from the bitmap resource is shared by every instance and area, so
        /// GetCursor creates nothing per call.
        /// </summary>
        private static System.Windows.Forms.Cursor handCursor = LandeZaCursors.CreateCursorFromBitmap(LandeZa.OpticsPro.Properties.Resources.main_curseur);

        /// <summary>
        /// delegate for events.
        /// </summary>
        /// <param name="sender">object source.</param>
        /// <param name="e">event.</param>
        public delegate void ChangeViewportEventHandler(object sender, ZoomViewportRoutedEventArgs e);    
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewportTool"/> class.
        /// </summary>
        public ViewportTool() : base (null)
        {
            // The tool does not depend on a selected item, so it stays usable with nothing
            // selected.
            this.ItemDependant = false;
        }

        /// <summary>
        /// point précédent lorsque l on déplace la souris.
        /// </summary>
        private Point PreviousPoint { get; set; }        
        
        /// <summary>
        /// affecte la barre.
        /// </summary>
        /// <returns>true si affecté.</returns>
        public override bool AffectsToolControlBar
        {
            get
            {
                // The tool has no control bar, which is why GetToolControlBar returns null.
                return false;
            }
        }

        /// <summary>
        /// construit la barre.
        /// </summary>
        /// <param name="ctrlBar">ctrlBar out.</param>
        /// <param name="label">label out.</param>
        /// <param name="icon">icone out.</param>
        public override FrameworkElement GetToolControlBar()
        {
            return null;
        }

        public override PelveNex.UI.Interfaces.IPreviewToolCommandDescriptor CommandDescriptor { get; } = new PreviewToolCommandDescriptor();

        /// <summary>
        /// create context.
        /// </summary>
        /// <param name="area">area.</param>
        /// <returns>context.</returns>
        public override PreviewToolContext CreateContext(DisplayArea area)
        {
            // The start point is a placeholder; DownContext overwrites it with the real point of
            // interest at press time.
            return new ViewportToolContext(area.ZoomManager.ScaleFactor, new Point(0, 0), area);
        }

         /// <summary>
        /// on down sur areaa.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="point">point souris point.</param>
        /// <param name="area">area.</param>
        /// <param name="button">bouton souris.</param>
        /// <returns>true si down source on area.</returns>
        public override bool DownContext(PreviewToolContext context, Point point, DisplayArea area, System.Windows.Forms.MouseButtons button)
        {
            // A refusal from the base aborts the press before any zoom state is recorded.
            if (!base.DownContext(context, point, area, button))
            {
                return false;
            }
            ViewportToolContext ctx = context as ViewportToolContext;
            if (ctx == null)
            {
                return false;
            }
            Point ptDownImage = new Point();
            // A press that does not map onto the image, for example outside it, starts no pan.
            if (!area.ZoomManager.ScreenToImage(point, ref ptDownImage))
            {
                return false;
            }
            // Zoom and viewport are captured at press time so the drag can be related to the state
            // it started from.
            ctx.ZoomStart = area.ZoomManager.ScaleFactor;
            ctx.PointViewportStart = area.ZoomManager.PointOfInterest;
            ctx.PointDownImage = ptDownImage;
            return true;
        }

        /// <summary>
        /// récupère le curseur souris.
        /// </summary>
        /// <param name="area">area.</param>
        /// <param name="mousePoint">point souris.</param>
        /// <param name="ctx">ctx.</param>
        /// <returns>curseur souris.</returns>
        public override System.Windows.Forms.Cursor GetCursor(GpuControl gpuControl, DisplayArea area, Point mousePoint, PreviewToolContext ctx)
        {
            return handCursor;
        }

         /// <summary>
        /// indique si area est active pour modeElement.
        /// </summary>
        /// <param name="modeDescription">description mode.</param>
        /// <returns>true si ok.</returns>
        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
        {
            return true;
        }

         /// <summary>
        /// indique si mode compatible.
        /// </summary>
        /// <param name="mode">mode.</param>
        /// <returns>true si compatible.</returns>
        public override bool IsModeCompatible(PreviewMode mode)
        {
            return true;
        }

        /// <summary>
        /// souris appuyé dans areaa.
        /// </summary>
        /// <param name="mousePoint">point souris.</param>
        /// <param name="area">area.</param>
        /// <param name="ctx">context.</param>
        /// <param name="gpuControl">le control de rendu graphique.</param>
        /// <returns>true si traité.</returns>
        public override bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext ctx, GpuControl gpuControl)
        {
            // Only the left button pans; other buttons fall through to whoever handles them next.
            if (ctx.MouseButton != System.Windows.Forms.MouseButtons.Left)
            {
                return false;
            }
            ViewportToolContext ctxVPT = ctx as ViewportToolContext;
            if (ctxVPT == null)
            {
                return false;
            }           
            // Deltas in MouseMove are measured from this point, so it must be set before the first
            // move.
            this.PreviousPoint = mousePoint;
            return true;
        }

        /// <summary>
        /// mouvement deplacement souris.
        /// </summary>
        /// <param name="mousePoint">point souris.</param>
        /// <param name="area">area.</param>
        /// <param name="ctx">context.</param>
        /// <param name="gpuControl">le control de rendu graphique.</param>
        /// <returns>true si le mouvement est traité.</returns>
        public override bool MouseMove(Point mousePoint, DisplayArea area, PreviewToolContext ctx, GpuControl gpuControl)
        {          
            ViewportToolContext ctxVPT = ctx as ViewportToolContext;
            // Without AreaDown no press was accepted in an area, so the move is not a pan and is
            // left unhandled.
            if (ctxVPT == null || ctxVPT.AreaDown == null)
            {
                return false;
            }

            Point ptViewportScreen = new Point();

             // The current point of interest is turned into screen space so the mouse delta can be
             // applied in pixels.
             ctxVPT.AreaDown.ZoomManager.ImageToScreen(ctxVPT.AreaDown.ZoomManager.PointOfInterest, ref ptViewportScreen);
            //// dx dep suivant  souris
            double dx = mousePoint.X - this.PreviousPoint.X;
            double dy = mousePoint.Y - this.PreviousPoint.Y;
            
          
            // A zero move raises no event, which avoids redundant viewport updates while the mouse
            // sits still.
            if (dx != 0 || dy != 0)
            {
                // The viewport moves opposite to the mouse so the picture follows the hand:
                // dragging 10 px right shifts the point of interest 10 screen pixels left.
                ptViewportScreen.X -= dx;
                ptViewportScreen.Y -= dy;
                Point ptImage = new Point();
                // The shifted point goes back to image coordinates so the event carries a position
                // that does not depend on zoom.
                ctxVPT.AreaDown.ZoomManager.ScreenToImage(ptViewportScreen, ref ptImage);               
                gpuControl.Host.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.Viewport,  ctxVPT.AreaDown, ptImage, 0, true, ChangeViewportEvent, true));
                // PreviousPoint is advanced only after an event has been raised, so each delta is
                // relative to the last applied position.
                this.PreviousPoint = mousePoint;
            }
            return true;
        }
          
        /// <summary>
        /// souris relaché.
        /// </summary>
        /// <param name="button">souris.</param>
        /// <param name="mousePoint">point souris.</param>
        /// <param name="area">area.</param>
        /// <param name="ctx">context.</param>
        /// <param name="gpuControl">le control de rendu graphique.</param>
        /// <returns>true si traité.</returns>
        public override bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext ctx, GpuControl gpuControl)
        {
            // The base runs first; the AreaDown test below still relies on its value once the base
            // is done.
            base.MouseUp(mousePoint, area, ctx, gpuControl);
            ViewportToolContext ctxVPT = ctx as ViewportToolContext;
            if (ctxVPT == null || ctxVPT.AreaDown == null)
            {
                return false;
            }
            Point ptViewportScreen = new Point();

            // A round trip of the unchanged point of interest re-raises the final viewport,
            // without the extra flag passed during the drag, so listeners see the end of the pan.
            ctxVPT.AreaDown.ZoomManager.ImageToScreen(ctxVPT.AreaDown.ZoomManager.PointOfInterest, ref ptViewportScreen);
            Point ptImage = new Point();
            ctxVPT.AreaDown.ZoomManager.ScreenToImage(ptViewportScreen, ref ptImage);
            gpuControl.Host.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.Viewport, ctxVPT.AreaDown, ptImage, 0, true, ChangeViewportEvent));
            this.PreviousPoint = mousePoint;
            return true;
        }       
    }
}
