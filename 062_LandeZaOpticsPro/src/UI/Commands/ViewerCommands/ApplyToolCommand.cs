/*
 * Binds the Return key to applying the active preview tool. CanExecute asks the preview tool
 * controller whether applying is possible, and Execute calls its Apply.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Modules;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using PelveNex.UI.Interfaces;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType("ApplyToolCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApplyToolCommand : ViewerCommand
    {
        private readonly IPreviewToolController previewToolController;
        private readonly ICurrentFrameController currentFrameController;

        #region constructors

        /// <summary>
        /// Both dependencies rely on NotNull contracts instead of explicit checks, and the Return
        /// gesture is handed to ViewerCommand.
        /// </summary>
        [ImportingConstructor]
        public ApplyToolCommand([NotNull] IPreviewToolController previewToolController, [NotNull] ICurrentFrameController currentFrameController)
            : base(Key.Return)
        {
            this.previewToolController = previewToolController;
            this.currentFrameController = currentFrameController;
        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            this.previewToolController.Apply();
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // This is re-evaluated when WPF requeries commands, so Return stays disabled while the
            // controller reports nothing to apply.
            e.CanExecute = this.previewToolController.CanApply();
        }
    }
}
