/*
 * Binds the Escape key to closing the active preview tool. CanExecute asks the preview tool
 * controller whether closing is possible, and Execute calls its Close.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Modules;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using PelveNex.UI.Interfaces;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType("CloseToolCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CloseToolCommand : ViewerCommand
    {
        private readonly IPreviewToolController previewToolController;
        private readonly ICurrentFrameController currentFrameController;

        #region constructors

        /// <summary>
        /// Both dependencies rely on NotNull contracts instead of explicit checks, and the Escape
        /// gesture is handed to ViewerCommand.
        /// </summary>
        [ImportingConstructor]
        public CloseToolCommand([NotNull] IPreviewToolController previewToolController, [NotNull] ICurrentFrameController currentFrameController)
            : base(Key.Escape)
        {
            this.previewToolController = previewToolController;
            this.currentFrameController = currentFrameController;
        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            this.previewToolController.Close();
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // This is re-evaluated when WPF requeries commands, so Escape stays disabled while the
            // controller reports nothing to close.
            e.CanExecute = this.previewToolController.CanClose();
        }
    }
}
