namespace LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools
{
    using PelveNex.UI.UI.Viewing.Tools;
    using PelveNex.UI.Viewing.Tools;

    /// <summary>
    /// SELECTOR d'outils pour outils sans selecteur visibles.
    /// </summary>
    public class NoControlToolSelector : PreviewToolSelector
    {
         /// <summary>
        /// Initializes a new instance of the <see cref="NoControlToolSelector"/> class.
        /// </summary>
        /// <param name="tool">outil.</param>
        public NoControlToolSelector(PreviewTool tool)
        {
            // The selector holds exactly this one tool at index 0, which is where Tool reads it
            // from.
            previewTools.Add(tool);
        }     

        /// <summary>
        /// Gets le tool.
        /// </summary>
        public PreviewTool Tool
        {
            get
            {
                return previewTools[0];
            }
        }

         /// <summary>
        /// On demande  l'outil du selecteur à changer.  On lui donne la possibilité de refuser.
        /// </summary>
        /// <param name="ctrlToolSelector">ctrl.</param>
        /// <param name="toolCurrent">l'outil associé dans le selecteur.</param>
        /// <param name="target">target.</param>
        /// <returns>true si géré.</returns>
        protected override bool InnerChangedTool(IPreviewToolTargetProvider ctrlToolSelector, PreviewTool toolCurrent, IPreviewToolTarget target)
        {
            PreviewTool oldTool = Tool;

            // The change is accepted only when it targets the tool this selector wraps.
            return oldTool == toolCurrent;
        }

        /// <summary>
        /// Do build UI element.
        /// </summary>
        /// <param name="target">target.</param>
        /// <returns>retourne null;.</returns>
        protected override IPreviewToolTargetProvider MasterBuildUIElement(IPreviewToolTarget target)
        {
            // No UI element is built, since tools of this kind have no visible selector.
            return null;
        }
    }
}
