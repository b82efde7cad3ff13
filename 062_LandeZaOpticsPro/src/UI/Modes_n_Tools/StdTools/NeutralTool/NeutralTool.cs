namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.NeutralTool
{
    using System.Windows;
    using System.Windows.Media;

    using LandeZa.OpticsPro.Properties;

    using PelveNex.GPU;
    using PelveNex.UI.Controls;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Modes;
    using PelveNex.UI.UI.Viewing.Tools;
    using PelveNex.UI.UI.GPU;
    using PelveNex.UI.Viewing.Modes;

    /// <summary>
    /// outil de neutralisation : rend l image comme en shoot, permet de comparer avec l'image corrigée.
    /// </summary>
    public class NeutralTool : PreviewTool
    {       
        /// <summary>
        /// Initializes a new instance of the <see cref="NeutralTool"/> class.
        /// </summary>
        public NeutralTool() : base (null)
        {           
            this.ItemDependant = false;       
        }

        /// <summary>
        /// affecte la barre.
        /// </summary>
        /// <returns>true si affecte la barre.</returns>
        public override bool AffectsToolControlBar
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// construit la barre.
        /// </summary>
        /// <param name="ctrlBar">ctrlBar out.</param>
        /// <param name="label">label out.</param>
        /// <param name="icon">icon out.</param>
        public override FrameworkElement GetToolControlBar()
        {
            return null;
        }

        public override PelveNex.UI.Interfaces.IPreviewToolCommandDescriptor CommandDescriptor { get; } = new PreviewToolCommandDescriptor();

        /// <summary>
        /// indique si l area est active pour la description.
        /// </summary>
        /// <param name="modeDescription">description.</param>
        /// <returns>true si area est active.</returns>
        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
        {
            return true;
        }

        /// <summary>
        /// indique si le mode est compatible.
        /// </summary>
        /// <param name="mode">mode.</param>
        /// <returns>true si compatible.</returns>
        public override bool IsModeCompatible(PreviewMode mode)
        {
            return true;
        }

        /// <summary>
        /// on down sur la fenetre.
        /// </summary>
        /// <param name="mousePoint">point souris.</param>
        /// <param name="area">area.</param>
        /// <param name="context">context.</param>
        /// <param name="gpuControl">le control de rendu graphique.</param>
        /// <returns>true si mouvement traité par area.</returns>
        public override bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl gpuControl)
        {
            if (context.MouseButton != System.Windows.Forms.MouseButtons.Left)
            {
                return false;
            }

            // Recording the pressed area tells the render hooks which area to draw as shot.
            context.AreaDown = area;
            // The redraw is forced at once so the as-shot picture appears while the button is
            // still down.
            gpuControl.Refresh();

            return true;
        }

        /// <summary>
        /// on up sur la fenetre.
        /// </summary>
        /// <param name="button">bouton souris.</param>
        /// <param name="mousePoint">point souris.</param>
        /// <param name="area">area.</param>
        /// <param name="context">context.</param>
        /// <param name="gpuControl">le control de rendu graphique.</param>
        /// <returns>true si mouvement traité par area.</returns>
        public override bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl gpuControl)
        {
            // AreaDown is read before the base call and the reset, since both may clear it and the
            // redraw depends on it.
            DisplayArea areaDown = context.AreaDown;
            base.MouseUp(mousePoint, area, context, gpuControl);
            context.AreaDown = null;
            // A redraw happens only if a press was recorded, bringing back the corrected picture.
            if (areaDown != null)
            {
                gpuControl.Refresh();
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// affichage area dans context.
        /// </summary>
        /// <param name="backgroundColor">couleur bkg.</param>
        /// <param name="area">area.</param>
        /// <param name="context">context.</param>
        /// <param name="gpuConnection">connection graphique.</param>
        /// <param name="gpuControl">le control graphique.</param>
        /// <returns>true si traité.</returns>
        public override bool PreRenderAreaInContext(Color backgroundColor, DisplayArea area, PreviewToolContext context, Connection gpuConnection, GpuControl gpuControl)
        {
            // Only the pressed area, with the left button down and the area ready, is drawn as
            // shot; every other area renders normally.
            if (context.MouseButton == System.Windows.Forms.MouseButtons.Left &&   context.AreaDown != null && context.AreaDown == area && context.AreaDown.IsReadyToDraw)
            {
                // The flag is set just for this render and is cleared again in
                // PostRenderAreaInContext.
                area.BlinkAsShot = true;
                area.RenderInContext(backgroundColor, gpuConnection);                
                // Returning true reports that this area was drawn here.
                return true;
            }
            return false;
        }

        /// <summary>
        ///  affichage final.
        /// </summary>
        /// <param name="colBkg">couleur bkg.</param>
        /// <param name="area">area.</param>
        /// <param name="context">context.</param>
        /// <param name="gpuConnectionConnection">connection.</param>
        /// <param name="ctrl">le control graphique.</param>
        /// <returns>true si traité.</returns>
        public override bool PostRenderAreaInContext(Color colBkg, DisplayArea area, PreviewToolContext context, Connection gpuConnectionConnection, GpuControl ctrl)
        {
            bool fRet = base.PostRenderAreaInContext(colBkg, area, context, gpuConnectionConnection, ctrl);
            // Same condition as in PreRenderAreaInContext, so the flag is cleared exactly when it
            // was set and does not leak into later renders.
            if (context.MouseButton == System.Windows.Forms.MouseButtons.Left && context.AreaDown != null && context.AreaDown == area && context.AreaDown.IsReadyToDraw)
            {
                area.BlinkAsShot = false;                
            }
            return fRet;
        }
    }
}
