/*
 * Keeps the editable quadrangle regions of a lighting correction on a preview display in step with
 * the correction settings, and writes user edits back to those settings. Regions come from the
 * auto-detected feedback list in Auto mode or from the stored Regions value otherwise, and
 * SetupControls reconciles them with the live controls by comparing their source-coordinate
 * points. A drag is expected to go StartRegionEdition or StartNewRegion, then EditRegion or
 * MoveSelectedRegion, then EndRegionEdition. During that drag the edited control sits in
 * EditingControl rather than in the locked regions list. Settings, orientation and preference
 * events each trigger a reconcile or a redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Solvanex.Correction.Lighting.ViewModel;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.DopCommon.Comparers;
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.DataBinding;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PostSharp.Patterns.Contracts;
using Forms = System.Windows.Forms;

namespace Solvanex.Correction.Lighting.PreviewTool {
    [SuppressMessage( "ReSharper", "RedundantNameQualifier" )]
    class LightingContext : PreviewToolContext {
        /// <summary>
        /// Pick radius passed to every BoundingBox this context creates.
        /// </summary>
        private const int HandleRadiusSensitivity = 5;
        private readonly LightingPreviewTool lightingTool;
        private readonly CorrectionSettingsController correctionSettingsController;
        private readonly Action refreshDisplayCallback;
        private readonly LightingPreferencesViewModel lightingPreferencesViewModel;
        /// <summary>
        /// Auto-detected regions read once from the feedback value; SetupControls reads them again
        /// only while this list is empty.
        /// </summary>
        private readonly List<Point[]> originalAutoDetectedRegions;
        /// <summary>
        /// Finished regions, guarded by locking the list itself; it never holds the control
        /// currently being edited.
        /// </summary>
        private readonly List<EditableQuadrangleControl> regions;
        /// <summary>
        /// Handle grabbed in the current drag; EditRegion dispatches on its runtime type.
        /// </summary>
        private IToolHandle editingHandle;

        public LightingContext( [NotNull] LightingPreviewTool lightingTool, [NotNull] ICustomizeContextService customizeContextService, [NotNull] DisplayArea displayArea, [NotNull] Action refreshDisplayCallback, ILightingPreferencesController lightingPreferencesController ) : base( displayArea ) {
            this.lightingTool = lightingTool;
            correctionSettingsController = (CorrectionSettingsController)customizeContextService.Context.Controller;
            this.refreshDisplayCallback = refreshDisplayCallback;

            lightingPreferencesViewModel = new LightingPreferencesViewModel( lightingPreferencesController );
            ProjectionContext = displayArea.ViewerContext.CorrectedItem.ProjectionContext;
            originalAutoDetectedRegions = new List<Point[]>();
            regions = new List<EditableQuadrangleControl>();

            // With no priority mode the tool closes at once and no controls or event handlers are
            // set up.
            Mode = correctionSettingsController.GetValueOrDefault<ILightingCorrection, LightingRegionPriorityMode>( ( ILightingCorrection x ) => x.RegionPriorityMode );
            if ( Mode == LightingRegionPriorityMode.None )
                CloseToolIfNeeded();
            else {
                SetupControls();
                RegisterEvents();
                EnableCorrection();
            }
        }

        public IProjectionContext ProjectionContext { get; }

        public IEnumerable<EditableQuadrangleControl> Regions {
            get {
                // Returns a copy made under the lock, so callers can enumerate while other code
                // changes the list.
                lock ( regions ) {
                    var result = new List<EditableQuadrangleControl>( regions );
                    // The edited control is appended last, so it appears exactly once and is the
                    // LastOrDefault fallback in DeleteRegion.
                    if ( EditingControl != null )
                        result.Add( EditingControl );

                    // Hides every control flagged removable; an edited or newly drawn control has
                    // IsRemovable false, so it stays visible.
                    if ( !lightingPreferencesViewModel.ShowRectangles ) {
                        result = result.Where( x => !x.IsRemovable ).ToList();
                    }

                    return result;
                }
            }
        }

        public LightingRegionPriorityMode Mode { get; private set; }
        public EditableQuadrangleControl EditingControl { get; set; }
        public DragMode DraggingMode { get; set; }
        public Point MouseDownPoint { get; set; }

        public bool CanAddRegion {
            get {
                object regionsFeedback;
                // && binds before ||, so Auto mode allows adding only when feedback regions exist,
                // while Manual mode always allows it.
                return Mode == LightingRegionPriorityMode.Auto && correctionSettingsController.TryGetFeedbackValue( ( ILightingCorrection x ) => x.RegionsFeedback, out regionsFeedback ) ||
                       Mode == LightingRegionPriorityMode.Manual;
            }
        }

        public override void Dispose() {
            UnregisterEvents();
            DisposeRegions();
            lightingPreferencesViewModel.Cleanup();

            base.Dispose();
        }

        public void Draw( Connection gpuConnection ) {
            Regions.ForEach( x => x.Draw( gpuConnection, AreaDown, ProjectionContext ) );
        }

        public void SwitchToManualMode() {
            Mode = LightingRegionPriorityMode.Manual;
        }

        public void StartRegionEdition( [NotNull] EditableQuadrangleControl control ) {
            EditingControl = control;
            // Taken out of the list because the Regions getter appends EditingControl itself and
            // would otherwise list it twice.
            lock ( regions ) {
                regions.Remove( EditingControl );
            }

            EditingControl.IsRemovable = false;
            editingHandle = EditingControl.GetSelectedHandle();
            // Corners are reassigned against the current view before dragging starts.
            ReAssignCorners();
        }

        public void EndRegionEdition( bool updateSettings ) {
            if ( EditingControl != null ) {
                // The control must be back in the list before UpdateSettings, because
                // UpdateSettings persists only the listed regions.
                lock ( regions ) {
                    regions.Add( EditingControl );
                }

                EditingControl.IsRemovable = true;
                EditingControl.Quadrangle.ResetSelection();
                EditingControl = null;

                if ( editingHandle != null ) {
                    editingHandle.IsSelected = false;
                }

                editingHandle = null;

                if ( updateSettings ) {
                    UpdateSettings();
                }
            }
        }

        public void StartNewRegion( Point screenMousePoint ) {
            NormalizedPoint mouseDown, mouse;
            // Both the press and current screen points must map inside the image; otherwise no
            // region is started.
            if ( TryConvertScreenPointToImageNormalizedPoint( MouseDownPoint, out mouseDown ) && TryConvertScreenPointToImageNormalizedPoint( screenMousePoint, out mouse ) ) {
                // Rect normalises two opposite corners in any drag direction, e.g. (0.6,0.2) and
                // (0.4,0.5) give a box from (0.4,0.2) to (0.6,0.5).
                var boundingBoxWhenScreenHasPositiveAxis = new Rect( mouseDown, mouse );
                EditingControl = CreateRegion( boundingBoxWhenScreenHasPositiveAxis.FromBoundingBox() );
                EditingControl.IsSelected = true;
                EditingControl.IsRemovable = false;
                EditingControl.UpdateMouseOverStatus( AreaDown, ProjectionContext, screenMousePoint );
                // Selecting the bottom-right handle makes the following EditRegion calls resize
                // from that corner.
                editingHandle = EditingControl.GetToolPoint( Position.BottomRight );
                editingHandle.IsSelected = true;
            }
        }

        public void EditRegion( Point screenMousePoint ) {
            // Handles of any other type, or no handle, leave the region unchanged.
            if ( editingHandle is IToolPointHandle )
                EditRegionFromPointHandle( screenMousePoint, (IToolPointHandle)editingHandle );
            else if ( editingHandle is ToolLineHandle )
                EditRegionFromLineHandle( screenMousePoint, (ToolLineHandle)editingHandle );
        }

        public void MoveSelectedRegion( Point screenMousePoint ) {
            if ( AreaDown != null ) {
                // The offset is measured from MouseDownPoint, not from the previous mouse
                // position.
                EditingControl?.Quadrangle.TryMoveFromScreenCoordinates( AreaDown, ProjectionContext, screenMousePoint, screenMousePoint - MouseDownPoint, true );
            }
        }

        public void Reset() {
            // Dropping stored regions and returning to Auto happen in one transaction, then the
            // controls are rebuilt from the auto-detected set.
            using ( correctionSettingsController.OpenTransaction() ) {
                correctionSettingsController.RemoveValue( ( ILightingCorrection x ) => x.Regions );
                correctionSettingsController.SetValue( ( ILightingCorrection x ) => x.Active, true, true, true );
                correctionSettingsController.SetValue( ( ILightingCorrection x ) => x.RegionPriorityMode, LightingRegionPriorityMode.Auto, true, true );
            }

            EditingControl = null;
            RefreshHandles();
        }

        public void DeleteRegion() {
            // Falls back to the last region, which is the edited control when a drag is under way.
            var region = GetSmallestMouseOverRegion() ?? Regions.LastOrDefault();
            if ( region != null )
                OnRegionDeleted( region );
        }

        public EditableQuadrangleControl GetSmallestMouseOverRegion() {
            return Regions.Where( x => x.IsMouseOver ).OrderBy( x => x.GetArea( AreaDown, ProjectionContext ) ).FirstOrDefault();
        }

        public void UpdateMouseOver( Point mousePoint ) {
            bool isOverFound = false;
            // Smallest area first, so in nested regions the innermost one under the mouse wins.
            // For example, with areas 10, 50 and 200 and the mouse over the 50 and 200 regions,
            // the 10 region is updated to false, the 50 region to true and the 200 region is
            // forced to false without a hit test.
            Regions.OrderBy( x => x.GetArea( AreaDown, ProjectionContext ) )
                   .ForEach( x => {
                       if ( isOverFound ) { x.IsMouseOver = false; }
                       else {
                           x.UpdateMouseOverStatus( AreaDown, ProjectionContext, mousePoint );
                           isOverFound = x.IsMouseOver;
                       } } );
        }

        private void EditRegionFromPointHandle( Point screenMousePoint, IToolPointHandle handle ) {
            // Builds a screen rectangle from the press point to the mouse and pairs its corner i
            // with quadrangle handle i, so FromBoundingBox must yield corners in the quadrangle's
            // point order.
            var boundingBoxWhenScreenHasPositiveAxis = new Rect( MouseDownPoint, screenMousePoint );
            Point[] points = boundingBoxWhenScreenHasPositiveAxis.FromBoundingBox().ToArray();
            var toolHandles = EditingControl.Quadrangle.Points.ToArray();
            var newPoints = new Point[4];
            // TakeWhile stops at the first corner that cannot be converted, so a count of 4 means
            // every corner converted.
            var arePointsInsideQuadrangle =
                toolHandles.TakeWhile( ( IToolPointHandle x, int i ) => x.TryComputeScreenCoordinates( AreaDown, ProjectionContext, points[i], false, out newPoints[i] ) ).ToArray().Length ==
                4;
            var boundedMousePoint = default( Point );
            // On failure, the mouse point is clamped with the bounded flag and all four corners
            // are tried once more.
            if ( !arePointsInsideQuadrangle ) {
                handle.TryComputeScreenCoordinates( AreaDown, ProjectionContext, screenMousePoint, true, out boundedMousePoint );
                points = new Rect( MouseDownPoint, boundedMousePoint ).FromBoundingBox().ToArray();
                arePointsInsideQuadrangle =
                    toolHandles.TakeWhile( ( IToolPointHandle x, int i ) => x.TryComputeScreenCoordinates( AreaDown, ProjectionContext, points[i], false, out newPoints[i] ) ).Count() == 4;
            }

            // Handles change only when all four corners convert, so the quadrangle is never partly
            // updated.
            if ( arePointsInsideQuadrangle ) {
                for ( int i = 0; i < newPoints.Length; ++i ) {
                    toolHandles[i].TrySetFromScreenCoordinates( AreaDown, ProjectionContext, newPoints[i], true );
                }
            }
        }

        private void EditRegionFromLineHandle( Point screenMousePoint, ToolLineHandle handle ) {
            Position direction = EditingControl.GetHandlePosition( handle );
            Vector screenDisplacement = screenMousePoint - MouseDownPoint;
            // Edge handles move along one axis only. For example, dragging a Right edge from
            // (100,100) to (130,120) applies (30,0). Other positions keep the full displacement.
            switch ( direction ) {
                case Position.Right:
                case Position.Left:
                    screenDisplacement.Y = 0;
                    break;
                case Position.Top:
                case Position.Bottom:
                    screenDisplacement.X = 0;
                    break;
            }

            handle.TryMoveFromScreenCoordinates( AreaDown, ProjectionContext, screenMousePoint, screenDisplacement, false );
        }

        private void SetupControls() {
            // The feedback list is cast directly to List<Point[]>, so it must hold that type.
            if ( !originalAutoDetectedRegions.Any() ) {
                object value;
                if ( correctionSettingsController.TryGetFeedbackValue( ( ILightingCorrection x ) => x.RegionsFeedback, out value ) ) {
                    var result = (List<Point[]>)value;
                    originalAutoDetectedRegions.AddRange( result );
                }
            }

            // Skipped during an edit so the control being dragged is not rebuilt or removed under
            // the user.
            if ( EditingControl == null ) {
                var sourcePoints = correctionSettingsController.GetValueOrDefault<ILightingCorrection, LightingRegionPriorityMode>( ( ILightingCorrection x ) => x.RegionPriorityMode ) == LightingRegionPriorityMode.Auto
                    ? originalAutoDetectedRegions
                    : correctionSettingsController.GetValueOrDefault<ILightingCorrection, List<Point[]>>( ( ILightingCorrection x ) => x.Regions );
                // Except yields distinct results with the points comparer, so identical stored
                // point sets produce a single control.
                var newSourcePoints = sourcePoints.Except( regions.Select( GetSourcePoints ), PointsCollectionEqualityComparer.Instance ).ToArray();
                var toRemove = regions.Select( GetSourcePoints ).Except( sourcePoints, PointsCollectionEqualityComparer.Instance ).ToArray();

                // Only controls whose points left the source are disposed; unchanged controls are
                // kept as they are.
                foreach ( var points in toRemove ) {
                    var region = regions.First( x => PointsCollectionEqualityComparer.Instance.Equals( GetSourcePoints( x ), points ) );
                    regions.Remove( region );
                    DisposeRegion( region );
                }

                foreach ( var points in newSourcePoints ) {
                    regions.Add( CreateRegion( points ) );
                }
            }
        }

        private void OnRegionDeleted( IToolControl control ) {
            var region = (EditableQuadrangleControl)control;

            EditingControl = null;
            // Any deletion leaves Auto mode, so the next UpdateSettings stores Manual along with
            // the remaining regions.
            SwitchToManualMode();
            lock ( regions ) {
                regions.Remove( region );
            }

            DisposeRegion( region );

            UpdateSettings();
        }

        private void DisposeRegions() {
            lock ( regions ) {
                foreach ( var region in regions ) {
                    DisposeRegion( region );
                }
            }
        }

        private void DisposeRegion( EditableQuadrangleControl region ) {
            // The handler is detached before disposal so a disposed control cannot call back into
            // this context.
            region.Deleted -= OnRegionDeleted;
            region.Dispose();
        }

        private void OnCorrectionSettingsChanged( Type correctionType, string propertyName, bool isUndoRedoTransaction ) {
            if ( correctionType == typeof( ILightingCorrection ) ) {
                // Clearing Active closes the tool; setting it to true has no effect here.
                if ( propertyName == "Active" ) {
                    if ( !correctionSettingsController.GetValueOrDefault<ILightingCorrection, bool>( ( ILightingCorrection x ) => x.Active ) )
                        CloseToolIfNeeded();
                }

                if ( propertyName == "Regions" )
                    RefreshHandles();

                // Mode is reread from settings so that undo or external changes are reflected;
                // None closes the tool and any other mode rebuilds the controls.
                if ( propertyName == "RegionPriorityMode" ) {
                    Mode = correctionSettingsController.GetValueOrDefault<ILightingCorrection, LightingRegionPriorityMode>( ( ILightingCorrection x ) => x.RegionPriorityMode );
                    switch ( Mode ) {
                        case LightingRegionPriorityMode.None:
                            CloseToolIfNeeded();
                            break;

                        default:
                            RefreshHandles();
                            break;
                    }
                }
            }
        }

        private void CloseToolIfNeeded() {
            if ( lightingTool.IsActive )
                lightingTool.IsActive = false;
        }

        private void OnFeedbackCorrectionSettingsChanged( Dictionary<Type, List<string>> parameters, UpdateSource updateSource ) {
            // Only Prepare-stage feedback updates trigger a rebuild; other sources are ignored.
            if ( updateSource == UpdateSource.Prepare )
                RefreshHandles();
        }

        private void ForceRefresh() {
            refreshDisplayCallback();
            Forms.Cursor.Position = Forms.Cursor.Position;
        }

        private void RefreshHandles() {
            lock ( regions ) {
                // SetupControls changes the regions list and therefore runs under its lock.
                SetupControls();
            }

            ForceRefresh();
        }

        private void RegisterEvents() {
            if ( correctionSettingsController != null ) {
                correctionSettingsController.FeedbackValuesChanged += OnFeedbackCorrectionSettingsChanged;
                correctionSettingsController.ValueChanged += OnCorrectionSettingsChanged;
            }

            AreaDown.ZoomManager.OrientationChanged += OnOrientationChanged;
            lightingPreferencesViewModel.PropertyChanged += OnLightingPreferencesViewModelChanged;
        }

        private void OnLightingPreferencesViewModelChanged( object sender, PropertyChangedEventArgs e ) {
            // A point far outside any region clears hover states before the display redraws with
            // the new preferences.
            UpdateMouseOver( new Point( double.MaxValue, double.MaxValue ) );
            refreshDisplayCallback();
        }

        private void UnregisterEvents() {
            if ( correctionSettingsController != null ) {
                correctionSettingsController.ValueChanged -= OnCorrectionSettingsChanged;
                correctionSettingsController.FeedbackValuesChanged -= OnFeedbackCorrectionSettingsChanged;
            }

            AreaDown.ZoomManager.OrientationChanged -= OnOrientationChanged;
            lightingPreferencesViewModel.PropertyChanged -= OnLightingPreferencesViewModelChanged;
        }

        private void UpdateSettings() {
            List<Point[]> points;
            lock ( regions ) {
                // The points are copied under the lock; the settings write then runs outside it,
                // in one transaction with the current Mode.
                points = regions.Select( GetSourcePoints ).ToList();
            }

            using ( correctionSettingsController.OpenTransaction() ) {
                correctionSettingsController.SetValue( ( ILightingCorrection x ) => x.Regions, points, true, true );
                correctionSettingsController.SetValue( ( ILightingCorrection x ) => x.RegionPriorityMode, Mode, true, true );
            }
        }

        private EditableQuadrangleControl CreateRegion( IEnumerable<Point> points ) {
            // ReSharper disable once PossibleInvalidOperationException
            int rotation = (int)AreaDown.GetRotation();
            // Rotates the point order by the display rotation. For example, a rotation of 1 turns
            // [a,b,c,d] into [b,c,d,a].
            var pointArray = points.ToArray();
            // Serialization to settings is done from a different orientation than initially computed. Adapt points to screen orientations.
            pointArray = pointArray.Skip( rotation ).Concat( pointArray.Take( rotation ) ).ToArray();
            var region = new EditableQuadrangleControl( new BoundingBox( pointArray.Select( CreateProjectedPoint ).ToArray(), HandleRadiusSensitivity ) );
            region.Deleted += OnRegionDeleted;
            return region;
        }

        private IProjectedPoint CreateProjectedPoint( Point point ) {
            // Points start from normalised source coordinates and are projected to the screen
            // later through the display and projection context.
            var result = new CachedProjectedPoint( new ProjectedPoint( null, null ) );
            result.SetFromSourceCoordinates( new NormalizedPoint( point ) );
            return result;
        }

        private bool TryConvertScreenPointToImageNormalizedPoint( Point screenPoint, out NormalizedPoint point ) {
            // A throwaway ToolPoint performs the screen-to-source conversion; the out value is
            // zeroed when it fails.
            var projected = new ProjectedPoint( null, null );
            var tool = new ToolPoint( projected );
            if ( tool.TrySetFromScreenCoordinates( AreaDown, ProjectionContext, screenPoint, true ) ) {
                point = projected.GetInSourceCoordinates( false );
                return true;
            }

            point = (NormalizedPoint)default( Point );
            return false;
        }

        private void OnOrientationChanged( int orientation ) {
            lock ( regions ) {
                // Every control is dropped because CreateRegion orders corners by the current
                // rotation, and all controls are rebuilt from settings afterwards. The array copy
                // allows removal while looping, and RefreshHandles takes the same lock again,
                // which is allowed on the same thread.
                foreach ( var region in regions.ToArray() ) {
                    regions.Remove( region );
                    DisposeRegion( region );
                }

                RefreshHandles();
            }
        }

        private void EnableCorrection() {
            correctionSettingsController?.SetValue( ( ILightingCorrection c ) => c.Active, true, true, true );
        }

        private void ReAssignCorners() {
            (EditingControl.Quadrangle.Points as BoundingBox)?.ReAssignCorners( AreaDown, ProjectionContext );
        }

        private Point[] GetSourcePoints( EditableQuadrangleControl region ) {
            // The source-coordinate points act as a region's identity when diffing with settings,
            // and they are the values persisted.
            return ( (IEnumerable<IProjectedPoint>)region.Quadrangle.Points ).Select( x => (Point)x.GetInSourceCoordinates( false ) ).ToArray();
        }
    }
}
