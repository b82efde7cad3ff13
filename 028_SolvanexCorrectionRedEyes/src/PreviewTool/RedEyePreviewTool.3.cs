/*
 * Handles mouse-down for the red-eye ellipse tool. It records the preferences controller and
 * decides which handler, if any, the press starts dragging. Rotation handling depends on whether
 * the snapshot holds a red-eye event. A handler under the point captures the press. Whether a
 * radius handler may switch depends on rotation handling and the Shift key.
 */
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using Solvanex.Correction.Common.Tools;
using LandeZa.OpticsPro.Models.Ellipse.Preview;
using LandeZa.OpticsPro.Models.Ellipse.Preview.Handler;
using LandeZa.OpticsPro.Models.Geometry;
using PelveNex.GPU;
using PelveNex.UI.UI.EditorContexts;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.PreviewTool
{
    public partial class RedEyePreviewTool : AbstractEllipsePreviewTool
    {
        #region Fields

        /// <summary>
        /// Set on every mouse-down; null when the press missed all handlers.
        /// </summary>
        private SelectionEllipseHandler _movingHandler;
        /// <summary>
        /// Stored at construction and not read in this part of the class.
        /// </summary>
        private IRedEyesPreferencesController _preferencesController;

        #endregion

        #region Constructors

        private RedEyePreviewTool([NotNull] ICustomizeContextService customizeContext, [NotNull] ICursorsHelper cursorHelper, [NotNull] IAppStartupService appStartupService, [NotNull] IMainWindowService mainWindowService, [NotNull] IRedEyesPreferencesController preferencesController) : base(customizeContext, cursorHelper, mainWindowService, appStartupService)
        {
            _preferencesController = preferencesController;
        }

        #endregion

        #region Methods

        public override bool MouseDown(Point pt, [NotNull] DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            // The transformation cache is checked before hit-testing so the handler lookup uses
            // current transforms.
            CheckTransformationCache();
            var ev = Snapshot.GetEvent<IRedEyesEvent>();
            // Rotation is handled only when the snapshot has a non-empty red-eye event, and the
            // region update uses this same flag.
            HandleRotation = !ev.IsEmpty();
            Snapshot.UpdateRegion(HandleRotation);
            _movingHandler = (SelectionEllipseHandler) GetHandlerUnderPoint(pt);
            IsShiftKeyPressed = (Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.None;
            // With a handler present, this is false only for a Radius handler with rotation
            // handled and Shift held; for example Radius, rotation on, Shift up gives true.
            CanChangeCurrentHandler = _movingHandler != null && (_movingHandler.SelectionEllipseHandlerStyle != SelectionEllipseHandlerStyle.Radius || !HandleRotation || IsShiftKeyPressed == false);

            // The last modifier is updated only when a handler was hit and both a stroked ellipse
            // state and an editing ellipse exist.
            if (_movingHandler != null && (ToolContext.StrokenEllipseState != null && InternalEditingEllipse != null))
                InternalEditingEllipse.UpdateLastModifier();

            // Returns whether the press was captured, that is, whether a handler lay under the
            // point.
            return _movingHandler != null;
        }
        #endregion
    }
}
