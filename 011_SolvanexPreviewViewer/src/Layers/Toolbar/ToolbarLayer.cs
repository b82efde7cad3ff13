/*
 * Builds the toolbar layer of the viewer: a ToolbarLayerControl driven by a new
 * ToolbarLayerViewModel, plus the keyboard shortcuts that route to that view model's commands. The
 * constructor hands every dependency to the view model and passes the control to the ViewerLayer
 * base. It then reads the view model back from the control's DataContext to fill InputBindings.
 * Dispose reaches the same view model through DataContext and runs its Cleanup. Both places cast
 * DataContext without a check, so the control must keep that view model as its data context for
 * the layer's whole life.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.Commands;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;
using GalaSoft.MvvmLight;

namespace Solvanex.Preview.Viewer.Layers.Toolbar
{
    /// <summary>
    /// A viewer layer with no fields of its own. Its view model is reachable only through
    /// Control.DataContext, which is why both the constructor and Dispose cast it back.
    /// </summary>
    public class ToolbarLayer : ViewerLayer, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Internal, so only this assembly builds it. The view model is created inline inside the
        /// base-constructor call, so no local reference to it survives into the body.
        /// nextImageCommand goes to the view model alongside the providers and controllers, and all
        /// six parameters carry PostSharp NotNull contracts.
        /// </summary>
        internal ToolbarLayer([NotNull] ISourceImageProvider sourceImageProvider, [NotNull] IDispatcherHelper dispatcherHelper,
            [NotNull] IViewportTransformationController viewportTransformationController, [NotNull] ICorrectedImageProvider correctedImageProvider,
            [NotNull] IZoomController zoomController, [NotNull] IBaseCommand nextImageCommand)
            : base(new ToolbarLayerControl(new ToolbarLayerViewModel(sourceImageProvider, dispatcherHelper, viewportTransformationController, correctedImageProvider, zoomController, nextImageCommand)))
        {
            // Fixed name, and visible from the start; nothing in this class changes either value
            // afterwards.
            Name = "ToolbarLayer";
            IsVisible = true;

            ToolbarLayerViewModel viewModel = (ToolbarLayerViewModel)Control.DataContext;
            // Register key bindings for Info, Help and Ratings
            InputBindings = new List<KeyBinding>()
            {
                new KeyBinding { Key = Key.I, Command = viewModel.ToggleImageInfoPanelVisibilityCommand },
                new KeyBinding { Key = Key.F1, Command = viewModel.ToggleHelpPanelVisibilityCommand },
                // Rating shortcuts - CTRL+0-5 - need always to be before 0-5 bindings else they are ignored
                new KeyBinding { Key = Key.NumPad0, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating0Command },
                new KeyBinding { Key = Key.NumPad1, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating1Command },
                new KeyBinding { Key = Key.NumPad2, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating2Command },
                new KeyBinding { Key = Key.NumPad3, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating3Command },
                new KeyBinding { Key = Key.NumPad4, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating4Command },
                new KeyBinding { Key = Key.NumPad5, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating5Command },
                // Rating shortcuts - 0-5
                new KeyBinding { Key = Key.NumPad0, Command = viewModel.ToolbarControlViewModel.Rating0Command },
                new KeyBinding { Key = Key.NumPad1, Command = viewModel.ToolbarControlViewModel.Rating1Command },
                new KeyBinding { Key = Key.NumPad2, Command = viewModel.ToolbarControlViewModel.Rating2Command },
                new KeyBinding { Key = Key.NumPad3, Command = viewModel.ToolbarControlViewModel.Rating3Command },
                new KeyBinding { Key = Key.NumPad4, Command = viewModel.ToolbarControlViewModel.Rating4Command },
                new KeyBinding { Key = Key.NumPad5, Command = viewModel.ToolbarControlViewModel.Rating5Command },
                // Rating shortcuts - CTRL+0-5 - need always to be before 0-5 bindings else they are ignored
                new KeyBinding { Key = Key.D0, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating0Command },
                new KeyBinding { Key = Key.D1, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating1Command },
                new KeyBinding { Key = Key.D2, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating2Command },
                new KeyBinding { Key = Key.D3, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating3Command },
                new KeyBinding { Key = Key.D4, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating4Command },
                new KeyBinding { Key = Key.D5, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.Rating5Command },
                // Rating shortcuts - 0-5
                new KeyBinding { Key = Key.D0, Command = viewModel.ToolbarControlViewModel.Rating0Command },
                new KeyBinding { Key = Key.D1, Command = viewModel.ToolbarControlViewModel.Rating1Command },
                new KeyBinding { Key = Key.D2, Command = viewModel.ToolbarControlViewModel.Rating2Command },
                new KeyBinding { Key = Key.D3, Command = viewModel.ToolbarControlViewModel.Rating3Command },
                new KeyBinding { Key = Key.D4, Command = viewModel.ToolbarControlViewModel.Rating4Command },
                new KeyBinding { Key = Key.D5, Command = viewModel.ToolbarControlViewModel.Rating5Command },
                // Rating shortcuts - keyboard arrows up and down
                new KeyBinding { Key = Key.Up, Command = viewModel.ToolbarControlViewModel.IncreaseRatingCommand },
                new KeyBinding { Key = Key.Down, Command = viewModel.ToolbarControlViewModel.DecreaseRatingCommand },
                // Picked, Untagged and Rejected shortcuts - 7-9
                new KeyBinding { Key = Key.D7, Command = viewModel.ToolbarControlViewModel.PickImageCommand },
                new KeyBinding { Key = Key.D8, Command = viewModel.ToolbarControlViewModel.UntagImageCommand },
                new KeyBinding { Key = Key.D9, Command = viewModel.ToolbarControlViewModel.RejectImageCommand },
                // Picked, Untagged and Rejected go to next image shortcuts - CTRL+SHIFT+7-9
                new KeyBinding { Key = Key.D7, Modifiers = ModifierKeys.Control | ModifierKeys.Shift, Command = viewModel.ToolbarControlViewModel.PickAndGoToNextImageCommand },
                new KeyBinding { Key = Key.D8, Modifiers = ModifierKeys.Control | ModifierKeys.Shift, Command = viewModel.ToolbarControlViewModel.UntagAndGoToNextImageCommand },
                new KeyBinding { Key = Key.D9, Modifiers = ModifierKeys.Control | ModifierKeys.Shift, Command = viewModel.ToolbarControlViewModel.RejectAndGoToNextImageCommand },
                // Picked, Untagged and Rejected shortcuts - CTRL+7-9
                new KeyBinding { Key = Key.D7, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.PickImageCommand },
                new KeyBinding { Key = Key.D8, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.UntagImageCommand },
                new KeyBinding { Key = Key.D9, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.RejectImageCommand },
                // Picked, Untagged and Rejected shortcuts - NUMPAD7-9
                new KeyBinding { Key = Key.NumPad7, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.PickImageCommand },
                new KeyBinding { Key = Key.NumPad8, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.UntagImageCommand },
                new KeyBinding { Key = Key.NumPad9, Modifiers = ModifierKeys.Control, Command = viewModel.ToolbarControlViewModel.RejectImageCommand },
                new KeyBinding { Key = Key.NumPad7, Command = viewModel.ToolbarControlViewModel.PickImageCommand },
                new KeyBinding { Key = Key.NumPad8, Command = viewModel.ToolbarControlViewModel.UntagImageCommand },
                new KeyBinding { Key = Key.NumPad9, Command = viewModel.ToolbarControlViewModel.RejectImageCommand },
                // Picked, Untagged and Rejected shortcuts - PUX
                new KeyBinding { Key = Key.P, Command = viewModel.ToolbarControlViewModel.PickImageCommand },
                new KeyBinding { Key = Key.U, Command = viewModel.ToolbarControlViewModel.UntagImageCommand },
                new KeyBinding { Key = Key.X, Command = viewModel.ToolbarControlViewModel.RejectImageCommand },
                // Picked, Untagged and Rejected go to next image shortcuts - SHIFT+PUX
                new KeyBinding { Key = Key.P, Modifiers = ModifierKeys.Shift, Command = viewModel.ToolbarControlViewModel.PickAndGoToNextImageCommand },
                new KeyBinding { Key = Key.U, Modifiers = ModifierKeys.Shift, Command = viewModel.ToolbarControlViewModel.UntagAndGoToNextImageCommand },
                new KeyBinding { Key = Key.X, Modifiers = ModifierKeys.Shift, Command = viewModel.ToolbarControlViewModel.RejectAndGoToNextImageCommand }
            };
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the layer by cleaning up its view model only; the control and the InputBindings
        /// list are left as they are. Calling Dispose twice runs Cleanup twice.
        /// </summary>
        public void Dispose()
        {
            // The cast goes to the MvvmLight ViewModelBase, the type that declares Cleanup, so the
            // concrete view-model type is not needed here. A DataContext of any other type makes
            // this line throw.
            ViewModelBase viewModel = (ViewModelBase)Control.DataContext;
            viewModel.Cleanup();
        }

        #endregion
    }
}
