/*
 * Keeps the on-screen red-eye controls of a preview tool in step with the red-eye correction
 * settings, and lets the mouse create, edit, move and delete them. SetupControls builds the
 * redEyes list from one of two sources: auto-detected regions and pupils cached from processing
 * feedback, or the stored Regions and Ellipses. RefreshHandles reruns it when settings, feedback,
 * mode or image orientation change. A control being edited is taken out of redEyes into
 * EditingControl and put back by EndRedEyeEdition, after which UpdateSettings writes every control
 * back to the settings in one transaction. Every access to redEyes locks the list, and readers
 * work on the copy returned by RedEyes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.DopCommon.Extensions;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.UI.ZoomManager;
using Solvanex.Correction.RedEyes.PreviewTool;
using Solvanex.Correction.RedEyes.ViewModel;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.Context
{
    internal class RedEyeContext : PreviewToolContext
    {
        private readonly RedEyePreviewTool redEyeTool;
        private readonly CorrectionSettingsController correctionSettingsController;
        private readonly Action refreshDisplayCallback;
        private readonly RedEyesPreferencesViewModel redEyesPreferencesViewModel;
        /// <summary>
        /// Cache of feedback results kept for detected-eye mode, so later edits to the stored
        /// settings do not replace what detection found.
        /// </summary>
        private readonly List<IRedEyeRegion> originalAutoDetectedRegions;
        private readonly List<IPupil> originalAutoDetectedPupils;
        /// <summary>
        /// Holds every control except the one in EditingControl; the list object itself is the
        /// lock.
        /// </summary>
        private readonly List<RedEye> redEyes;
        private readonly ZoomManager zoomManager;
        /// <summary>
        /// Handle that was selected when an edit started, kept so EndRedEyeEdition can deselect it.
        /// </summary>
        private IToolHandle editingHandle;

        public RedEyeContext([NotNull] RedEyePreviewTool redEyeTool, [NotNull] ICustomizeContextService customizeContextService, [NotNull] DisplayArea displayArea, [NotNull] Action refreshDisplayCallback, IRedEyesPreferencesController redEyesPreferencesController)
            : base(displayArea)
        {
            this.redEyeTool = redEyeTool;
            // The cast throws if the context's controller is any other controller type.
            correctionSettingsController = (CorrectionSettingsController)customizeContextService.Context.Controller;
            this.refreshDisplayCallback = refreshDisplayCallback;

            redEyesPreferencesViewModel = new RedEyesPreferencesViewModel(redEyesPreferencesController);
            ProjectionContext = displayArea.ViewerContext.CorrectedItem.ProjectionContext;
            zoomManager = displayArea.ZoomManager;

            originalAutoDetectedRegions = new List<IRedEyeRegion>();
            originalAutoDetectedPupils = new List<IPupil>();

            redEyes = new List<RedEye>();
            Mode = correctionSettingsController.GetValueOrDefault<IRedEyesCorrection, RedEyeLocateMode>(x => x.Mode);

            // Active is set before RegisterEvents runs, so this write does not reach
            // OnCorrectionSettingsChanged here.
            EnableCorrection();
            SetupControls();
            RegisterEvents();
        }

        public IProjectionContext ProjectionContext { get; }

        /// <summary>
        /// Returns a snapshot made under the lock, so callers can enumerate it while handlers
        /// change redEyes.
        /// </summary>
        public IEnumerable<RedEye> RedEyes
        {
            get
            {
                lock (redEyes)
                {
                    var returnedList = new List<RedEye>(redEyes);
                    if (EditingControl != null)
                    {
                        // EditingControl is appended last, so it is drawn after the stored
                        // controls and is what LastOrDefault picks.
                        returnedList.Add(EditingControl);
                    }

                    if (!ShowPupils)
                    {
                        // With pupils hidden, only controls marked not removable stay, which keeps
                        // a control that is being edited or drawn visible.
                        returnedList = returnedList.Where(x => !x.IsRemovable).ToList();
                    }

                    return returnedList;
                }
            }
        }

        public RedEyeLocateMode Mode { get; private set; }

        public RedEye EditingControl { get; set; }

        public DragMode DraggingMode { get; set; }

        public bool IsMouseDown { get; set; }

        public bool IsMouseOver { get; set; }

        public Point MouseDownPoint { get; set; }

        public bool CanAddRegion
        {
            get
            {
                object regions;
                // Regions can always be added in region mode; in detected-eye mode only once
                // processing has returned region feedback.
                return Mode == RedEyeLocateMode.RedEyeRegions || (Mode == RedEyeLocateMode.DetectedEyes && correctionSettingsController.TryGetFeedbackValue<IRedEyesCorrection>(x => x.RegionsFeedback, out regions));
            }
        }

        /// <summary>
        /// Pupils also show while the pointer is over or pressed on the area, even when the
        /// preference hides them.
        /// </summary>
        public bool ShowPupils => redEyesPreferencesViewModel.ShowPupils || IsMouseOver || IsMouseDown;


        public override void Dispose()
        {
            UnregisterEvents();
            DisposeRedEyes();
            redEyesPreferencesViewModel.Cleanup();

            base.Dispose();
        }

        public void Draw(Connection gpuConnection)
        {
            RedEyes.ForEach(x => x.Draw(gpuConnection, AreaDown, ProjectionContext));
        }

        /// <summary>
        /// Changes only the local Mode; the settings see it when UpdateSettings next writes Mode.
        /// </summary>
        public void SwitchToManualMode()
        {
            Mode = RedEyeLocateMode.RedEyeRegions;
            RedEyes.ForEach(x => x.SwitchToManualRegion());
        }

        public void StartRedEyeEdition([NotNull] RedEye redeye)
        {
            // The control leaves redEyes so that RedEyes, which appends EditingControl, does not
            // list it twice.
            EditingControl = redeye;

            lock (redEyes)
            {
                redEyes.Remove(EditingControl);
            }

            // Not removable keeps it visible when pupils are hidden and stops DeleteRedEye from
            // removing it mid-edit.
            EditingControl.IsRemovable = false;

            editingHandle = EditingControl.GetSelectedHandle();
        }

        public void EndRedEyeEdition(bool updateSettings)
        {
            // Does nothing when no edit is in progress.
            if (EditingControl != null)
            {
                lock (redEyes)
                {
                    redEyes.Add(EditingControl);
                }

                // Once edited, the control keeps a manual pupil and can be deleted again.
                EditingControl.SwitchToManualPupil();
                EditingControl.IsRemovable = true;
                EditingControl.ResetSelection();
                EditingControl = null;

                if (editingHandle != null)
                {
                    editingHandle.IsSelected = false;
                }

                editingHandle = null;

                // With false, the edit is kept only in the control until a later UpdateSettings
                // writes the list.
                if (updateSettings)
                {
                    UpdateSettings();
                }
            }
        }

        /// <summary>
        /// Both points must map onto the image; if either falls outside, no control is created and
        /// EditingControl is left as it was.
        /// </summary>
        public void StartNewRedEyeRegion(Point screenMousePoint)
        {
            NormalizedPoint topLeft;
            NormalizedPoint bottomRight;

            if (TryConvertScreenPointToImageNormalizedPoint(MouseDownPoint, out topLeft) &&
                TryConvertScreenPointToImageNormalizedPoint(screenMousePoint, out bottomRight))
            {
                // A rectangle built from two corners covers both of them, so dragging up or to the
                // left works as well.
                var boundingBox = new Rect(topLeft, bottomRight);
                // A new id is generated for each drawn region. The control is not added to redEyes
                // yet; EndRedEyeEdition adds it.
                EditingControl = CreateRedEye(new RedEyeRegion(Guid.NewGuid().ToString(), boundingBox.FromBoundingBox().ToArray()));
                EditingControl.IsSelected = true;
                EditingControl.IsRemovable = false;

                EditingControl.UpdateMouseOverStatus(AreaDown, ProjectionContext, screenMousePoint);
            }
        }

        public void EditSelectedRedEye(Point screenMousePoint)
        {
            EditingControl?.EditSelectedHandle(AreaDown, ProjectionContext, screenMousePoint, MouseDownPoint);
        }

        public void MoveSelectedRedEye(Point screenMousePoint)
        {
            if (AreaDown != null)
            {
                // The offset is measured from the press point, e.g. pressed at (100,100) and now
                // at (110,95) gives (10,-5).
                EditingControl?.TryMoveFromScreenCoordinates(AreaDown, ProjectionContext, screenMousePoint, screenMousePoint - MouseDownPoint, true);
            }
        }

        public void Reset()
        {
            // Returns to detected-eye mode with no stored regions or pupils, so SetupControls
            // falls back to the cached auto-detected items.
            using (correctionSettingsController.OpenTransaction())
            {
                correctionSettingsController.SetValue<IRedEyesCorrection>(x => x.Mode, RedEyeLocateMode.DetectedEyes);
                correctionSettingsController.SetValue<IRedEyesCorrection>(x => x.Active, true);
                correctionSettingsController.RemoveValue<IRedEyesCorrection>(x => x.Regions);
                correctionSettingsController.RemoveValue<IRedEyesCorrection>(x => x.Ellipses);
            }

            EditingControl = null;

            // Rebuilt explicitly because Regions and Ellipses changes inside a transaction do not
            // refresh handles in OnCorrectionSettingsChanged.
            RefreshHandles();
        }

        public void DeleteRedEye()
        {
            // With nothing under the pointer, the last control in RedEyes is the target; during an
            // edit that is EditingControl, which is not removable, so nothing is deleted.
            var redEye = GetSmallestMouseOverRedEye() ?? RedEyes.LastOrDefault();
            if (redEye != null && redEye.IsRemovable)
            {
                OnRedEyeDeleted(redEye);
            }
        }

        public RedEye GetSmallestMouseOverRedEye()
        {
            // Picking the smallest area selects an inner control when controls overlap.
            return RedEyes.Where(x => x.IsMouseOver).OrderBy(x => x.GetArea(AreaDown, ProjectionContext)).FirstOrDefault();
        }

        /// <summary>
        /// Tests controls from smallest to largest area, so a small control under the pointer is
        /// checked before a larger one around it. isOverFound records the hover result of the last
        /// tested control for the condition.
        /// </summary>
        public void UpdateMouseOver(Point mousePoint)
        {
            var isOverFound = false;

            RedEyes.OrderBy(x => x.GetArea(AreaDown, ProjectionContext))
                   .ForEachIf(() => isOverFound, x => x.IsMouseOver = false, x =>
                                               {
                                                   x.UpdateMouseOverStatus(AreaDown, ProjectionContext, mousePoint);
                                                   isOverFound = x.IsMouseOver;
                                               });
        }

        private void SetupControls()
        {
            object feedbackEllipsesObject;
            // When no ellipse feedback exists, an empty list is used so the UpdatePupil call below
            // still runs.
            var feedbackEllipses = correctionSettingsController.TryGetFeedbackValue<IRedEyesCorrection>(x => x.EllipsesFeedback, out feedbackEllipsesObject) ? (List<IPupil>)feedbackEllipsesObject : new List<IPupil>();

            // Auto-detected items are copied from feedback only while no auto-detected pupil has
            // been cached, and only when both region and ellipse feedback are present.
            if (!originalAutoDetectedPupils.Any())
            {
                object regionsObject;

                if (correctionSettingsController.TryGetFeedbackValue<IRedEyesCorrection>(x => x.RegionsFeedback, out regionsObject)
                    && feedbackEllipsesObject != null)
                {
                    var feedbackRegions = (List<IRedEyeRegion>)regionsObject;
                    originalAutoDetectedRegions.AddRange(feedbackRegions.Where(x => x.IsAutoDetected));
                    originalAutoDetectedPupils.AddRange(feedbackEllipses.Where(x => x.IsAutoDetected));
                }
            }

            // Skipped during an edit so rebuilding the list cannot touch the control in
            // EditingControl.
            if (EditingControl == null)
            {
                List<IRedEyeRegion> regions;
                List<IPupil> pupils;

                if (correctionSettingsController.GetValueOrDefault<IRedEyesCorrection, RedEyeLocateMode>(x => x.Mode) == RedEyeLocateMode.DetectedEyes)
                {
                    regions = originalAutoDetectedRegions;
                    pupils = originalAutoDetectedPupils;
                }
                else
                {
                    regions = correctionSettingsController.GetValueOrDefault<IRedEyesCorrection, List<IRedEyeRegion>>(x => x.Regions);
                    pupils = correctionSettingsController.GetValueOrDefault<IRedEyesCorrection, List<IPupil>>(x => x.Ellipses);
                }

                lock (redEyes)
                {
                    // Reconciles by id: for current ids {A,B} and input ids {B,C}, A is removed
                    // and disposed, C gets a new control, and B keeps its existing control.
                    var inputIds = regions.Select(x => x.Id).Union(pupils.Select(x => x.Id));

                    // These queries are lazy and run at AddRange, after removal. A pupil whose id
                    // matches a region control added just before is therefore skipped.
                    var regionsToAdd = regions.Where(x => !redEyes.Any(y => y.Id == x.Id));
                    var pupilsToAdd = pupils.Where(x => !redEyes.Any(y => y.Id == x.Id));

                    var redEyesToRemove = redEyes.Where(x => !inputIds.Any(y => y == x.Id)).ToArray();
                    foreach (var redEyeToRemove in redEyesToRemove)
                    {
                        redEyes.Remove(redEyeToRemove);
                        DisposeRedEye(redEyeToRemove);
                    }

                    redEyes.AddRange(regionsToAdd.Select(CreateRedEye));
                    redEyes.AddRange(pupilsToAdd.Select(CreateRedEye));

                    // Ellipse feedback is applied first and the input pupils second, so the input
                    // pupils are applied last.
                    redEyes.ForEach(x => x.UpdatePupil(feedbackEllipses));
                    redEyes.ForEach(x => x.UpdatePupil(pupils));
                }
            }
        }

        /// <summary>
        /// Runs when a control raises Deleted. Region mode is set first so that the reduced list is
        /// stored as manual regions.
        /// </summary>
        private void OnRedEyeDeleted(IToolControl control)
        {
            var redEye = (RedEye)control;

            // Any edit in progress is dropped without returning its control to redEyes.
            EditingControl = null;
            SwitchToManualMode();

            lock (redEyes)
            {
                redEyes.Remove(redEye);
            }

            DisposeRedEye(redEye);
            UpdateSettings();
        }

        private void DisposeRedEyes()
        {
            lock (redEyes)
            {
                foreach (var redEye in redEyes)
                {
                    DisposeRedEye(redEye);
                }
            }
        }

        /// <summary>
        /// The handler is detached before disposal, matching the subscription made in CreateRedEye.
        /// </summary>
        private void DisposeRedEye(RedEye redEye)
        {
            redEye.Deleted -= OnRedEyeDeleted;
            redEye.Dispose();
        }

        private void OnCorrectionSettingsChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            if (correctionType == typeof(IRedEyesCorrection))
            {
                if (propertyName == "Active")
                {
                    if (!correctionSettingsController.GetValueOrDefault<IRedEyesCorrection, bool>(x => x.Active))
                    {
                        // When the correction is turned off, the tool is deactivated too.
                        if (redEyeTool.IsActive)
                        {
                            redEyeTool.IsActive = false;
                        }
                    }
                }

                // Region and pupil writes made inside a transaction, such as those from
                // UpdateSettings and Reset, do not rebuild handles here.
                if (!correctionSettingsController.IsInTransaction)
                {
                    if (propertyName == "Regions" || propertyName == "Ellipses")
                    {
                        RefreshHandles();
                    }
                }

                if (propertyName == "Mode")
                {
                    // Mode changes always rebuild, because the mode selects which source
                    // SetupControls reads.
                    Mode = correctionSettingsController.GetValueOrDefault<IRedEyesCorrection, RedEyeLocateMode>(x => x.Mode);
                    RefreshHandles();
                }
            }
        }

        private void OnFeedbackCorrectionSettingsChanged(Dictionary<Type, List<string>> parameters, UpdateSource updateSource)
        {
            // Only feedback from processing, such as new detection results, triggers a rebuild.
            if (updateSource == UpdateSource.Process)
            {
                RefreshHandles();
            }
        }

        private void OnRedEyesPreferencesViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // A point far outside any control resets hover states when a preference changes, then
            // the display is redrawn.
            UpdateMouseOver(new Point(Double.MaxValue, Double.MaxValue));
            refreshDisplayCallback();
        }

        private void ForceRefresh()
        {
            refreshDisplayCallback();
            // Setting the cursor to its own position makes Windows send a mouse move, so hover
            // state is checked again against the rebuilt controls.
            System.Windows.Forms.Cursor.Position = System.Windows.Forms.Cursor.Position;
        }

        private void RefreshHandles()
        {
            SetupControls();

            ForceRefresh();
        }

        private void RegisterEvents()
        {
            if (correctionSettingsController != null)
            {
                correctionSettingsController.FeedbackValuesChanged += OnFeedbackCorrectionSettingsChanged;
                correctionSettingsController.ValueChanged += OnCorrectionSettingsChanged;
            }

            AreaDown.ZoomManager.OrientationChanged += OnOrientationChanged;
            redEyesPreferencesViewModel.PropertyChanged += OnRedEyesPreferencesViewModelChanged;
        }

        private void UnregisterEvents()
        {
            if (correctionSettingsController != null)
            {
                correctionSettingsController.ValueChanged -= OnCorrectionSettingsChanged;
                correctionSettingsController.FeedbackValuesChanged -= OnFeedbackCorrectionSettingsChanged;
            }

            AreaDown.ZoomManager.OrientationChanged -= OnOrientationChanged;
            redEyesPreferencesViewModel.PropertyChanged -= OnRedEyesPreferencesViewModelChanged;
        }


        private void EnableCorrection()
        {
            correctionSettingsController?.SetValue<IRedEyesCorrection>(c => c.Active, true);
        }

        /// <summary>
        /// Collects each control's region and pupil, skipping nulls, and writes them together with
        /// the current Mode in one transaction. This is how a switch to manual mode made by
        /// SwitchToManualMode reaches the settings.
        /// </summary>
        private void UpdateSettings()
        {
            List<IRedEyeRegion> regions;
            List<IPupil> pupils;
            lock (redEyes)
            {
                regions = redEyes.Select(x => x.GetInputRegion()).Where(x => x != null).ToList();
                pupils = redEyes.Select(x => x.GetInputPupil()).Where(x => x != null).ToList();
            }

            using (correctionSettingsController.OpenTransaction())
            {
                correctionSettingsController.SetValue<IRedEyesCorrection>(x => x.Regions, regions);
                correctionSettingsController.SetValue<IRedEyesCorrection>(x => x.Ellipses, pupils);
                correctionSettingsController.SetValue<IRedEyesCorrection>(x => x.Mode, Mode);
            }
        }

        private RedEye CreateRedEye(IRedEyeRegion region)
        {
            var redEye = new RedEye(region, zoomManager);
            // Every control is subscribed here, so DisposeRedEye's unsubscription always has a
            // matching subscription.
            redEye.Deleted += OnRedEyeDeleted;
            return redEye;
        }

        private RedEye CreateRedEye(IPupil pupil)
        {
            var redEye = new RedEye(pupil, zoomManager);
            redEye.Deleted += OnRedEyeDeleted;
            return redEye;
        }

        private bool TryConvertScreenPointToImageNormalizedPoint(Point screenPoint, out NormalizedPoint point)
        {
            // The projected point is filled by the tool point and then read back in source
            // coordinates.
            var projectedPoint = new ProjectedPoint(null, null);

            var toolPoint = new ToolPoint(projectedPoint);
            if (toolPoint.TrySetFromScreenCoordinates(AreaDown, ProjectionContext, screenPoint, false))
            {
                point = projectedPoint.GetInSourceCoordinates(false);
                return true;
            }

            // On failure the out value is the default point, and the caller must check the return
            // value.
            point = default(Point);
            return false;
        }

        /// <summary>
        /// Every control is discarded rather than reconciled by id, so the rebuild creates all of
        /// them afresh for the new orientation.
        /// </summary>
        private void OnOrientationChanged(int orientation)
        {
            lock (redEyes)
            {
                var redEyesToRemove = redEyes.ToArray();
                foreach (var redEyeToRemove in redEyesToRemove)
                {
                    redEyes.Remove(redEyeToRemove);
                    DisposeRedEye(redEyeToRemove);
                }

                // Called while holding the lock. SetupControls takes the same lock again on the
                // same thread, which the Monitor-based lock permits.
                RefreshHandles();
            }
        }
    }
}
