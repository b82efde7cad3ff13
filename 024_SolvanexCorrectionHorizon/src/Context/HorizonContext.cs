/*
 * Drives an on-screen two-handle line tool that lets the user mark a horizon in the preview and
 * turns the line's tilt into the Horizon correction value. The constructor creates the handle and
 * line controls through the dispatcher, installs a partial "Crop" preview filter and subscribes to
 * settings, orientation and projection-context events. InitializeIfNeedeed places the handles when
 * needed, and mouse code drags them through UpdateMouseOverStatuses, SelectedHandle and
 * MoveSelectedHandle. PreviewHorizon turns the result of GetAngle into a Horizon value on the
 * settings controller, and ResetHorizon restores the default. Outside Horizon changes and
 * successful resets mark the horizon invalid, and the next projection-context change then clears
 * IsInitialized and runs the refresh callback so the handles are placed again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Solvanex.Correction.Common.Analytics;
using Solvanex.Correction.Common.CorrectionFilters;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PostSharp.Patterns.Contracts;
using Point = System.Windows.Point;

namespace Solvanex.Correction.Horizon.Context
{
    public class HorizonContext : PreviewToolContext, IPointsPreviewToolContext
    {
        /// <summary>
        /// Compared with the property name in ValueChanged, so that only Horizon edits invalidate
        /// the tool.
        /// </summary>
        private static readonly string HorizonPropertyName = PropertyChangedExtension.GetPropertyNameFromExpression<IHorizonCorrection>(x => x.Horizon);
        /// <summary>
        /// The outer radius is also the hit radius given to each ToolPointHandle, and the inner
        /// radius is given to the line handle.
        /// </summary>
        private const double InnerHandleRadius = 9;
        private const double OuterHandleRadius = 15;
        /// <summary>
        /// Tolerance for comparing the measured angle with zero in PreviewHorizon.
        /// </summary>
        private const double HorizonDeltaThreshold = 0.01;

        /// <summary>
        /// Normalized start positions form a horizontal line across the middle, from a quarter to
        /// three quarters of the width, before rotation for screen orientation.
        /// </summary>
        private readonly Point initialFirstHandlePosition = new Point(0.25, 0.5);
        private readonly Point initialSecondHandlePosition = new Point(0.75, 0.5);

        private readonly CorrectionSettingsController correctionSettingsController;
        private readonly Action refreshDisplayCallback;
        private readonly ToolColor lineToolColor;

        private ToolPointHandle toolPointHandle1;
        private IProjectedPoint projectedToolPointHandle1;

        private ToolPointHandle toolPointHandle2;
        private IProjectedPoint projectedToolPointHandle2;

        private IToolHandle selectedHandle;

        private HandleControl handleControl1;
        private HandleControl handleControl2;

        private ToolLineHandle toolLineHandle;
        private LineControl lineControl;
        /// <summary>
        /// True only while this class writes Horizon itself, so that its own ValueChanged event
        /// does not invalidate the tool.
        /// </summary>
        private bool isMovingHorizonWithTool;

        /// <summary>
        /// Starts false and is set by each projection-context change. While it is false,
        /// PreviewHorizon and ResetHorizon return at once.
        /// </summary>
        private bool isProjectionContextValid;
        /// <summary>
        /// Marks that the handles must be placed again at the next projection-context change.
        /// </summary>
        private bool horizonInvalidated;

        public HorizonContext([NotNull] ICustomizeContextService customizeContextService, [NotNull] DisplayArea displayArea, [NotNull] Action refreshDisplayCallback,
            [NotNull] ToolColor lineToolColor)
            : base(displayArea)
        {
            // With no customize context, the controller stays null. Events are then skipped, and
            // PreviewHorizon and ResetHorizon do nothing.
            if (customizeContextService.Context != null)
            {
                correctionSettingsController = (CorrectionSettingsController)customizeContextService.Context.Controller;
            }

            this.refreshDisplayCallback = refreshDisplayCallback;

            // Captured once. All screen conversions and the Changed subscription use this same
            // context.
            ProjectionContext = displayArea.ViewerContext.IntermediateItem.ProjectionContext;

            this.lineToolColor = lineToolColor;

            // The controls are created synchronously, so they exist before the events below are
            // registered.
            DispatcherHelper.Instance.DispatchSync(CreateHandlesAndLines);

            SetCorrectionFilter(displayArea);

            RegisterEvents();
        }

        /// <summary>
        /// Unsubscribes from all events before disposing the controls and the base.
        /// </summary>
        public override void Dispose()
        {
            UnregisterEvents();
            handleControl1.Dispose();
            handleControl2.Dispose();
            lineControl.Dispose();
            base.Dispose();
        }

        public IProjectionContext ProjectionContext { get; }

        public ToolLineHandle ToolLineHandle => toolLineHandle;

        public ToolPointHandle ToolPointHandle1 => toolPointHandle1;

        public ToolPointHandle ToolPointHandle2 => toolPointHandle2;

        public LineControl LineControl => lineControl;

        public HandleControl HandleControl1 => handleControl1;

        public HandleControl HandleControl2 => handleControl2;

        public bool IsInitialized { get; private set; }

        public IToolHandle SelectedHandle
        {
            get { return selectedHandle; }

            // Setting a handle clears IsSelected on the previous one and sets it on the new one.
            // Setting null only clears it.
            set
            {
                // clear old highlight
                if (selectedHandle != null)
                {
                    selectedHandle.IsSelected = false;
                }

                selectedHandle = value;

                // update the new selected handle
                if (selectedHandle != null)
                {
                    selectedHandle.IsSelected = true;
                }
            }
        }

        public IToolPointHandle[] ToolPointHandles { get; private set; }

        public Vector MouseDownDelta { get; set; }

        public Point MouseDownPoint { get; set; }

        public DragMode DraggingMode { get; set; }

        /// <summary>
        /// SelectedHandle must be set. The handle goes to the mouse point minus MouseDownDelta, so
        /// it keeps its offset from the cursor. For example, with a delta of (5,2), moving to
        /// (140,100) targets (135,98). The drag since MouseDownPoint is passed as well.
        /// </summary>
        public void MoveSelectedHandle(DisplayArea displayArea, Point mousePoint)
        {
            var deltaMovement = mousePoint - MouseDownPoint;
            var newLocationOnScreen = mousePoint - MouseDownDelta;

            SelectedHandle.TryMoveFromScreenCoordinates(displayArea, ProjectionContext, newLocationOnScreen, deltaMovement, true);
        }

        /// <summary>
        /// Clears mouse-over on all three handles, then tests point 1, point 2 and the line in that
        /// order. It returns the first hit, or null. FirstOrDefault stops at the hit, so a point
        /// handle wins over the line where they overlap, and later handles keep IsMouseOver false.
        /// </summary>
        public IToolHandle UpdateMouseOverStatuses(DisplayArea displayArea, Point mousePoint)
        {
            IToolHandle[] toolHandles = { ToolPointHandle1, ToolPointHandle2, ToolLineHandle };
            toolHandles.ForEach(x => x.IsMouseOver = false);

            return toolHandles.FirstOrDefault(x => UpdateHandleMouseOverStatus(displayArea, mousePoint, x));
        }

        /// <summary>
        /// If SetupHandles returns false, IsInitialized stays false, so the next call tries again.
        /// Orientation changes and forced resets clear the flag.
        /// </summary>
        public void InitializeIfNeedeed([NotNull] DisplayArea displayArea)
        {
            if (!IsInitialized)
            {
                IsInitialized = SetupHandles(displayArea);
            }
        }

        /// <summary>
        /// Returns the tilt in degrees of the screen line from handle 1 to handle 2, with both
        /// points clamped to the image, folded into [-45, 45]. The results of the two Try calls are
        /// not checked.
        /// </summary>
        public double GetAngle()
        {
            Point screenCoordinatesClampedToImage;
            toolPointHandle1.ToolPoint.TryGetScreenCoordinatesClampedToImage(AreaDown, ProjectionContext, out screenCoordinatesClampedToImage);

            Point screenCoordinatesClampedToImage1;
            toolPointHandle2.ToolPoint.TryGetScreenCoordinatesClampedToImage(AreaDown, ProjectionContext, out screenCoordinatesClampedToImage1);

            var lineVector = new Vector2D(screenCoordinatesClampedToImage1 - screenCoordinatesClampedToImage);
            // Orientation is treated as quarter turns. Rotating by minus that many quarter turns
            // measures the angle against the unrotated image instead of the screen.
            var rotation2D = new Rotation2D((float)(-AreaDown.ZoomManager.Orientation * Math.PI / 2));

            // transform to angle to keep the defaulthorizon value in range[-45,45]
            lineVector = lineVector.Transform(new Transform2D(rotation2D));

            // An x near zero means a vertical line. It is taken as 90 degrees, which the fold
            // below turns into 0.
            double angle = 90; // prevent division by zero
            if (Math.Abs(lineVector.x) > double.Epsilon)
            {
                angle = Math.Atan(lineVector.y / lineVector.x);
                angle *= 180.0 / Math.PI;
            }

            // Atan yields (-90, 90). Angles beyond ±45 are moved by 90 degrees, so 60 becomes -30
            // and -70 becomes 20, and a nearly vertical line counts as a horizon as well.
            if (angle > 45.0)
            {
                angle = angle - 90;
            }
            else if (angle < -45.0)
            {
                angle = 90 + angle;
            }

            return angle;
        }

        /// <summary>
        /// When the correction is active and has a Horizon value, the measured angle is taken
        /// relative to it before negation. For example, with a stored value of 5 and a measured
        /// angle of 3, the angle becomes -2 and 2 is written. The selection is cleared in every
        /// case that gets past the guard.
        /// </summary>
        public void PreviewHorizon()
        {
            if (!isProjectionContextValid || correctionSettingsController == null)
            {
                return;
            }

            var angle = GetAngle();

            // A line level within the tolerance writes nothing and leaves the stored value as it
            // was.
            if (MathHelper.IsDifferentThan(angle, 0, HorizonDeltaThreshold))
            {
                if (correctionSettingsController.GetValueOrDefault<IHorizonCorrection, bool>(x => x.Active)) // : Is the correction Active ?
                {
                    if (correctionSettingsController.HasValue<IHorizonCorrection>(x => x.Horizon))
                    {
                        // get the previous parameter value
                        var previousHorizonValue = (float)correctionSettingsController.GetValue<IHorizonCorrection>(x => x.Horizon);
                        angle = angle - previousHorizonValue;
                    }
                }

                try
                {
                    // The flag makes ValueChanged ignore this write. The finally block clears it
                    // even if SetValue throws.
                    isMovingHorizonWithTool = true;
                    // update correction
                    correctionSettingsController.SetValue<IHorizonCorrection>(x => x.Horizon, (float)-angle, true, true);
                }
                finally
                {
                    isMovingHorizonWithTool = false;
                }
            }

            SelectedHandle = null;
        }

        /// <summary>
        /// On a successful write of the default, it invalidates the horizon so that the handles are
        /// placed again at the next projection change. With no default, or if SetValue returns
        /// false, it forces the reset right away.
        /// </summary>
        public void ResetHorizon()
        {
            if (!isProjectionContextValid || correctionSettingsController == null)
            {
                return;
            }

            bool success = false;
            if (correctionSettingsController.HasDefaultValue<IHorizonCorrection>(k => k.Horizon))
            {
                var defaultHorizon = (float)correctionSettingsController.GetDefaultValue<IHorizonCorrection>(k => k.Horizon);
                try
                {
                    isMovingHorizonWithTool = true;
                    success = correctionSettingsController.SetValue<IHorizonCorrection>(k => k.Horizon, defaultHorizon, true, true);
                }
                finally
                {
                    isMovingHorizonWithTool = false;
                }
            }

            SelectedHandle = null;

            if (success)
            {
                InvalidateHorizon();
            }
            else
            {
                // Force original
                ForceHorizonReset();
            }
        }

        /// <summary>
        /// Both projected points are kept in fields so that SetupHandles can set their source
        /// coordinates later.
        /// </summary>
        private void CreateHandlesAndLines()
        {
            projectedToolPointHandle1 = new CachedProjectedPoint(new ProjectedPoint(null, "Crop"));
            toolPointHandle1 = new ToolPointHandle(new ToolPoint(projectedToolPointHandle1), OuterHandleRadius);
            handleControl1 = new HandleControl(toolPointHandle1, InnerHandleRadius, OuterHandleRadius);

            projectedToolPointHandle2 = new CachedProjectedPoint(new ProjectedPoint(null, "Crop"));
            toolPointHandle2 = new ToolPointHandle(new ToolPoint(projectedToolPointHandle2), OuterHandleRadius);
            handleControl2 = new HandleControl(toolPointHandle2, InnerHandleRadius, OuterHandleRadius);

            toolLineHandle = new ToolLineHandle(toolPointHandle1, toolPointHandle2, InnerHandleRadius);
            lineControl = new LineControl(toolLineHandle, lineToolColor)
            {
                CrossLineColor = System.Windows.Media.Colors.White,
                InnerRadius = InnerHandleRadius,
                OuterRadius = OuterHandleRadius
            };

            // Holds only the two point handles, not the line.
            ToolPointHandles = new IToolPointHandle[] { toolPointHandle1, toolPointHandle2 };
        }

        /// <summary>
        /// Rotates both start positions for the screen orientation and converts them to source
        /// coordinates. The handles move only if both conversions succeed. Otherwise nothing is set
        /// and false is returned.
        /// </summary>
        private bool SetupHandles(DisplayArea displayArea)
        {
            var firstNormalizedPoint = (NormalizedPoint)displayArea.ZoomManager.RotateWithScreenOrientation(initialFirstHandlePosition);
            var secondNormalizedPoint = (NormalizedPoint)displayArea.ZoomManager.RotateWithScreenOrientation(initialSecondHandlePosition);
            if (NormalizedPoint.TryCreateFromNormalizedCoordinates(firstNormalizedPoint, ProjectionContext.OutputImageId, ProjectionContext, out NormalizedPoint firstSourceCoordinates) &&
                NormalizedPoint.TryCreateFromNormalizedCoordinates(secondNormalizedPoint, ProjectionContext.OutputImageId, ProjectionContext, out NormalizedPoint secondSourceCoordinates))
            {
                projectedToolPointHandle1.SetFromSourceCoordinates(firstSourceCoordinates);
                projectedToolPointHandle2.SetFromSourceCoordinates(secondSourceCoordinates);

                return true;
            }

            return false;
        }

        private void SetCorrectionFilter(DisplayArea area)
        {
            // The filter name matches the "Crop" name given to the projected handle points.
            area.ViewerContext.SetToolPreviewFilter(new PartialCorrectionFilter("Crop"));
            area.UseToolFilter = true;
        }

        private void RegisterEvents()
        {
            if (correctionSettingsController != null)
            {
                correctionSettingsController.ValueChanged += CorrectionSettingsControllerValueChanged;
            }

            AreaDown.ZoomManager.OrientationChanged += ZoomManagerOrientationChanged;
            ProjectionContext.Changed += OnProjectionContextChanged;
        }

        private void UnregisterEvents()
        {
            if (correctionSettingsController != null)
            {
                correctionSettingsController.ValueChanged -= CorrectionSettingsControllerValueChanged;
            }

            AreaDown.ZoomManager.OrientationChanged -= ZoomManagerOrientationChanged;
            ProjectionContext.Changed -= OnProjectionContextChanged;
        }

        /// <summary>
        /// The handles are placed again on the next InitializeIfNeedeed. GetAngle reads the new
        /// orientation on its own.
        /// </summary>
        private void ZoomManagerOrientationChanged(int orientation)
        {
            IsInitialized = false;
        }

        /// <summary>
        /// isUndoRedoTransaction is not checked, so undo and redo of Horizon invalidate too. Active
        /// and other properties are ignored, and so are this class's own writes.
        /// </summary>
        private void CorrectionSettingsControllerValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            if (correctionType == typeof(IHorizonCorrection) && propertyName == HorizonPropertyName && !isMovingHorizonWithTool)
            {
                InvalidateHorizon();
            }
        }

        /// <summary>
        /// This also blocks PreviewHorizon and ResetHorizon until the projection context reports
        /// its next change.
        /// </summary>
        private void InvalidateHorizon()
        {
            isProjectionContextValid = false;
            horizonInvalidated = true;
        }

        /// <summary>
        /// Only the first change after an invalidation forces a reset, but every change marks the
        /// context valid again.
        /// </summary>
        private void OnProjectionContextChanged()
        {
            if (horizonInvalidated)
            {
                horizonInvalidated = false;
                ForceHorizonReset();
            }

            isProjectionContextValid = true;
        }

        /// <summary>
        /// Clearing IsInitialized makes the next InitializeIfNeedeed put the handles back at their
        /// start positions before the callback from the constructor runs.
        /// </summary>
        private void ForceHorizonReset()
        {
            IsInitialized = false;
            refreshDisplayCallback();
        }

        private bool UpdateHandleMouseOverStatus(DisplayArea displayArea, Point mousePoint, IToolHandle toolHandle)
        {
            toolHandle.UpdateMouseOverStatus(displayArea, ProjectionContext, mousePoint);
            return toolHandle.IsMouseOver;
        }
    }
}
