using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Solvanex.Mvvm;
using PelveNex.Extensions;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Helpers;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Tools;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Modules
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PreviewToolController : IPreviewToolController, ISharedModule
    {
        private readonly ICurrentFrameController currentFrameController;
        private readonly ICustomizeContextService customizeContextService;
        private readonly IEnumerable<IPreviewTool> previewTools;
        // flag to avoid loop on changed PreviewTool

        bool isUpdatingActivePreviewTool = false;

        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewToolController" /> class.
        /// </summary>
        /// <param name="currentFrameController">The current frame controller.</param>
        /// <param name="selectionManager">The selection manager.</param>
        /// <param name="customizeContextService">The customize context service.</param>
        /// <param name="previewTools">The <see cref="IPreviewTool"/>.</param>
        /// <exception cref="System.ArgumentNullException">Argument 'currentFrameController' is null.</exception>
        /// <exception cref="System.ArgumentNullException">Argument 'selectionManager' is null.</exception>
        /// <exception cref="System.ArgumentNullException">Argument 'customizeContextService' is null.</exception>
        /// <exception cref="System.ArgumentNullException">Argument 'previewTools' is null.</exception>
        /// <exception cref="System.ArgumentException">Empty enumerable 'previewTools'.</exception>
        [ImportingConstructor]
        public PreviewToolController(
            [NotNull] ICurrentFrameController currentFrameController,
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] ICustomizeContextService customizeContextService,
            [NotNull, ImportMany] IEnumerable<IPreviewTool> previewTools)
        {
            // At least one preview tool is required.
            if (!previewTools.Any())
                throw new ArgumentException("empty previewTools");

            this.currentFrameController = currentFrameController;
            this.customizeContextService = customizeContextService;
            this.previewTools = previewTools;

            RegisterEvents();
        }

        #endregion

        #region Events


        /// <summary>
        /// Occured when the IPreviewTool has changed
        /// </summary>
        public event PreviewToolChangedEventHandler PreviewToolChanged;
        #endregion 

        #region IPreviewMaskController methods

        /// <summary>
        /// Previews the changes.
        /// </summary>
        public void PreviewChanges()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            ExecuteToolCommand(currentPreviewTool, PreviewTool.PreviewChangesCommand);
        }

        /// <summary>
        /// Reverts the changes.
        /// </summary>
        public void RevertChanges()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            ExecuteToolCommand(currentPreviewTool, PreviewTool.RevertChangesCommand);
        }

        /// <summary>
        /// Close the current PreviewTool
        /// </summary>
        public void Close()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            ExecuteToolCommand(currentPreviewTool, PreviewTool.CloseToolCommand);
            currentPreviewTool.IsActive = false;
        }

        /// <summary>
        /// Approve the current PreviewTool
        /// </summary>
        public void Apply()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            ExecuteToolCommand(currentPreviewTool, PreviewTool.ApplyToolCommand);
            currentPreviewTool.IsActive = false;
        }

        /// <summary>
        /// Determines whether [can preview changes].
        /// </summary>
        /// <returns><c>true</c> if [can preview changes]; otherwise, <c>false</c>.</returns>
        public bool CanPreviewChanges()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            return CanExecuteToolCommand(currentPreviewTool, PreviewTool.PreviewChangesCommand);
        }

        /// <summary>
        /// Determines whether [can revert changes].
        /// </summary>
        /// <returns><c>true</c> if [can revert changes]; otherwise, <c>false</c>.</returns>
        public bool CanRevertChanges()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            return CanExecuteToolCommand(currentPreviewTool, PreviewTool.RevertChangesCommand);
        }

        /// <summary>
        /// Determines whether [can close]
        /// </summary>
        /// <returns><c>true</c> if [can close]; otherwise, <c>false</c>.</returns>
        public bool CanClose()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            return CanExecuteToolCommand(currentPreviewTool, PreviewTool.CloseToolCommand);
        }

        /// <summary>
        /// Determines whether [can approve]
        /// </summary>
        /// <returns><c>true</c> if [can approve]; otherwise, <c>false</c>.</returns>
        public bool CanApply()
        {
            var currentPreviewTool = GetCurrentPreviewTool();
            return CanExecuteToolCommand(currentPreviewTool, PreviewTool.ApplyToolCommand);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Executes the tool command.
        /// </summary>
        /// <param name="previewTool">The preview tool.</param>
        /// <param name="command">The command.</param>
        private void ExecuteToolCommand(IPreviewTool previewTool, RoutedCommand command)
        {
            // Commands run only when the current frame is a UIElement, which acts as the routing
            // target; otherwise the call does nothing.
            if (this.currentFrameController.CurrentFrame is UIElement owner)
            {
                // Build a parameter with the PreviewTool and the current Context of IGpuFrameBase
                var toolParameters = new PreviewToolCommandParameters(previewTool, this.currentFrameController.CurrentFrame.CurrentContext);

                // Execute command
                command.Execute(toolParameters, owner);
            }
        }

        /// <summary>
        /// Determines whether [can execute tool command] [the specified preview tool].
        /// </summary>
        /// <param name="previewTool">The preview tool.</param>
        /// <param name="command">The command.</param>
        /// <returns>
        ///   <c>true</c> if [can execute tool command] [the specified preview tool]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteToolCommand(IPreviewTool previewTool, RoutedCommand command)
        {
            if (this.currentFrameController.CurrentFrame is UIElement owner)
            {
                // Build a parameter with the PreviewTool and the current Context of IGpuFrameBase
                var toolParameters = new PreviewToolCommandParameters(previewTool, this.currentFrameController.CurrentFrame.CurrentContext);

                // Try to execute command
                return command.CanExecute(toolParameters, owner);
            }
            // With no frame that can be used as a UIElement, nothing can execute.
            return false;
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        private void RegisterEvents()
        {
            this.customizeContextService.CustomizeContextChanged += this.OnCustomizeContextChanged;

            this.previewTools.ForEach(x => x.IsActiveChanged += OnPreviewToolIsActiveChanged);
        }


        /// <summary>
        /// Called when IPreviewTool is changed.
        /// </summary>
        /// <param name="previewTool">The preview tool.</param>
        private void OnPreviewToolIsActiveChanged(IPreviewTool previewTool)
        {
            // break loop if already in this method
            if (isUpdatingActivePreviewTool)
                return;

            // Deactivating the other tools raises IsActiveChanged again; this flag makes those
            // nested calls return at once.
            isUpdatingActivePreviewTool = true;

            try
            {
                // Desactivated Tools
                this.previewTools.Where(x => !x.Equals(previewTool)).ForEach(x => x.IsActive = false);

                // Invoke selected previewTool
                this.ChangePreviewTool(previewTool);
            }
            catch (Exception ex)
            {
                Log.Helper.OpticsPro().Error(ex, "The preview tool {0} has failed.", previewTool.GetType().Name);
                // The exception is rethrown after logging, and the finally block still resets the
                // flag so later changes are handled.
                throw;
            }
            finally
            {
                isUpdatingActivePreviewTool = false;
            }
        }

        /// <summary>
        /// change and raise event for statistics module
        /// </summary>
        /// <param name="previewTool">the new active tool</param>
        private void ChangePreviewTool(IPreviewTool previewTool)
        {
            // Runs synchronously on the dispatcher. A null parameter is passed when the tool has
            // just been deactivated.
            DispatcherHelper.Instance.DispatchSync(
                () =>
                {
                    PreviewTool.ChangeToolCommand.Execute(
                     previewTool.IsActive ? previewTool : null,
                     this.currentFrameController.CurrentFrame);
                },
               DispatcherPriority.Normal);


            // Raised only after the change command has run.
            RaiseChangedPreviewToolEvent(previewTool);
        }

        /// <summary>
        /// Raises the details changed by user event.
        /// </summary>
        private void RaiseChangedPreviewToolEvent(IPreviewTool previewTool)
        {
            PreviewToolChangedEventHandler handler = this.PreviewToolChanged;
            if (handler != null)
                handler(previewTool);
        }

        /// <summary>
        /// Called when customize context is changed.
        /// </summary>
        /// <param name="oldContext">The old context.</param>
        /// <param name="newContext">The new context.</param>
        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            // Tools are available only when there is a context with a controller, no preview error
            // and an item that can be corrected.
            if (newContext != null &&
                newContext.Controller != null &&
                this.customizeContextService.Context != null &&
                !this.customizeContextService.Context.HasPreviewError &&
                newContext.Controller.SourceItemState.HasFlag(SourceItemState.IsSupportedSourceItem))
            {
                ChangeAllPreviewToolsAvailability(true);
            }
            else
            {
                ChangeAllPreviewToolsAvailability(false);
                // When tools become unavailable, any active tool is also switched off on the
                // dispatcher.
                DispatcherHelper.Instance.DispatchSync(this.DisableAllPreviewTools, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Change a availability of all PreviewTools.
        /// </summary>
        /// <param name="isAvailable">if set to <c>true</c> [is available].</param>
        private void ChangeAllPreviewToolsAvailability(bool isAvailable)
        {
            this.previewTools.ForEach(x => x.IsAvailable = isAvailable);
        }

        /// <summary>
        /// Disable all PreviewTools
        /// </summary>
        private void DisableAllPreviewTools()
        {
            this.previewTools.ForEach(x => x.IsActive = false);
        }


        /// <summary>
        /// Gets the current preview tool.
        /// </summary>
        /// <returns>The preview tool of the current frame.</returns>
        private IPreviewTool GetCurrentPreviewTool()
        {
            return this.currentFrameController.CurrentFrame.CurrentPreviewTool;
        }
        #endregion

    }
}
