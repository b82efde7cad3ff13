/*
 * Keeps a fixed number of draggable points over the displayed image and writes their positions
 * into the perspective correction settings. The base constructor builds one projected point and
 * one point handle per `PointCount`, installs a partial correction preview filter and subscribes
 * to settings changes. `InitializeIfNeedeed` lays the points out, either from the stored settings
 * or from the subclass defaults. A change to the stored `Points` clears `IsInitialized`, so the
 * next call reloads them. The mouse methods find and drag handles. `Preview` converts the points
 * to normalized coordinates and writes the mode and points in one transaction, and `Reset` writes
 * the default points back.
 */
namespace Solvanex.Correction.Perspective.Context
{
    using System;
    using System.Linq;
    using System.Windows;

    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preview;

    using PelveNex.CorrectionEngine.Settings;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.Extensions;
    using PelveNex.GPU;
    using PelveNex.UI.UI.Tools;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Tools;

    using Solvanex.Correction.Common.CorrectionFilters;
    using Solvanex.Correction.Perspective.PreviewTools;

    using Color = System.Windows.Media.Color;

    /// <summary>
    /// Subclasses supply the point count, the default layout, the line handles and the drawing; the
    /// point handles themselves are built here.
    /// </summary>
    public abstract class MultiPointsPerspectiveContext : PreviewToolContext, IMultiPointsPerspectiveContext, IPointsPreviewToolContext
    {
        /// <summary>
        /// Passed to every `LineControl` made through `CreateLineControl`.
        /// </summary>
        private static readonly Color CrossLineColor = System.Windows.Media.Colors.White;

        /// <summary>
        /// Used for the inner radius of point and line controls and as the radius of each
        /// `ToolLineHandle` built by subclasses.
        /// </summary>
        protected const Double InnerHandleRadius = 9;

        /// <summary>
        /// Used as the `ToolPointHandle` radius and as the outer radius of point and line controls.
        /// </summary>
        protected const Double OuterHandleRadius = 15;

        private readonly CorrectionSettingsController correctionSettingsController;

        /// <summary>
        /// Backing field, so that the setter can clear `IsSelected` on the previously selected
        /// handle.
        /// </summary>
        private IToolHandle selectedHandle;

        /// <summary>
        /// Holds one entry per `PointCount`, index-aligned with `ToolPointHandles`.
        /// </summary>
        private IProjectedPoint[] projectedPoints;

        protected MultiPointsPerspectiveContext(ICustomizeContextService customizeContextService, DisplayArea displayArea)
            : base(displayArea)
        {
            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }

            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            // Without a context the controller stays null, so the event subscription and the reads
            // in SetupHandles are skipped, and Preview and Reset leave the settings untouched.
            if (customizeContextService.Context != null)
            {
                // The cast throws if the context's controller is of another type.
                this.correctionSettingsController = (CorrectionSettingsController)customizeContextService.Context.Controller;
            }

            // Captured once; every later coordinate conversion and handle move goes through this
            // same projection context.
            this.ProjectionContext = displayArea.ViewerContext.IntermediateItem.ProjectionContext;
            // This runs inside the base constructor, before the derived constructor body, so a
            // `PointCount` override must not depend on derived fields. `ToolPointHandles` already
            // exist by the time subclasses build their controls.
            this.CreateHandles();
            this.SetCorrectionFilter(displayArea);
            this.RegisterEvents();
        }

        public abstract ToolLineHandle[] ToolLineHandles { get; }

        /// <summary>
        /// False while no validator has been assigned, which blocks `Preview`.
        /// </summary>
        public bool ArePointsValid => this.CurrentPointsValidator != null && this.CurrentPointsValidator.IsValid;

        public IProjectionContext ProjectionContext { get; private set; }

        public IToolPointHandle[] ToolPointHandles { get; private set; }

        public IToolHandle SelectedHandle
        {
            get
            {
                return this.selectedHandle;
            }

            // Keeps at most one handle flagged as selected; assigning null only clears the old
            // flag.
            set
            {
                if (this.selectedHandle != null)
                {
                    this.selectedHandle.IsSelected = false;
                }

                this.selectedHandle = value;

                if (this.selectedHandle != null)
                {
                    this.selectedHandle.IsSelected = true;
                }
            }
        }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Set by the caller at mouse-down and subtracted from the mouse point in
        /// `MoveSelectedHandle`.
        /// </summary>
        public Vector MouseDownDelta { get; set; }

        public Point MouseDownPoint { get; set; }

        public DragMode DraggingMode { get; set; }

        public abstract PerspectiveMode PerspectiveMode { get; }

        public IProjectedPoint[] ProjectedPoints => this.projectedPoints;

        public IPointsConfigurationValidator CurrentPointsValidator { get; set; }

        protected abstract int PointCount { get; }

        public override void Dispose()
        {
            if (this.CurrentPointsValidator != null)
            {
                var disposable = this.CurrentPointsValidator as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            this.UnregisterEvents();
        }

        /// <summary>
        /// `SelectedHandle` must be set before this is called. Example: with `MouseDownPoint`
        /// (100,100), `MouseDownDelta` (3,-2) and mouse (110,105), the target is (107,107) and
        /// `argumentDelta` is (10,5).
        /// </summary>
        public void MoveSelectedHandle(DisplayArea displayArea, Point mousePoint)
        {
            Vector argumentDelta = mousePoint - this.MouseDownPoint;

            this.SelectedHandle.TryMoveFromScreenCoordinates(displayArea, this.ProjectionContext, mousePoint - this.MouseDownDelta, argumentDelta, true);
        }

        public IToolHandle UpdateMouseOverStatuses(DisplayArea displayArea, Point mousePoint)
        {
            // Point handles come first, so where a point and a line both contain the mouse, the
            // point handle is returned. `Union` drops handles that appear in both sets.
            var toolHandles = this.ToolPointHandles.Cast<IToolHandle>().Union(this.ToolLineHandles).ToArray();

            // Everything is cleared first because `FirstOrDefault` stops at the first hit. Later
            // handles are never re-tested, so at most one handle ends up with `IsMouseOver` set.
            toolHandles.ForEach(x => x.IsMouseOver = false);

            return toolHandles.FirstOrDefault(x => this.UpdateHandleMouseOverStatus(displayArea, mousePoint, x));
        }

        public void InitializeIfNeedeed(DisplayArea displayArea)
        {
            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            // If `SetupHandles` fails, `IsInitialized` stays false and the next call tries again.
            if (!this.IsInitialized)
            {
                this.IsInitialized = this.SetupHandles(displayArea);
            }
        }

        public Boolean TryGetPointsInInputAbsoluteCoordinates(out Point[] points)
        {
            // With no input image size, nothing can be converted, so an empty array and false are
            // returned.
            if (SizeExtensions.IsEmpty(this.ProjectionContext.InputImageSize))
            {
                points = new Point[0];
                return false;
            }

            var pointsList = new Point[this.PointCount];

            // `All` stops at the first failed conversion. The remaining entries keep
            // `default(Point)`, but the array is still handed out alongside false.
            Boolean result = Enumerable.Range(0, this.PointCount).All(i => this.projectedPoints[i].TryGetInInputAbsoluteCoordinates(this.ProjectionContext, false, out pointsList[i]));
            points = pointsList;

            return result;
        }

        public void Preview(DisplayArea displayArea)
        {
            // Writes nothing when the validator rejects the points or no controller exists.
            if (!this.ArePointsValid || this.correctionSettingsController == null)
            {
                return;
            }

            Point[] points;

            if (!this.TryGetPointsInInputAbsoluteCoordinates(out points))
            {
                return;
            }

            var normalizedPoints = new Point[this.PointCount];

            // `Any` stops at the first point that cannot be normalized, and then nothing is
            // written.
            if (Enumerable.Range(0, this.PointCount).Any(i => !this.ProjectionContext.TryConvertToNormalizedCoordinates("Keystoning", points[i], out normalizedPoints[i])))
            {
                return;
            }

            var multiPoints = MultiPoints.FromPoints(this.PerspectiveMode, normalizedPoints);

            try
            {
                // `Mode` and `Points` are written inside one transaction. The finally block calls
                // `EndTransaction` even if a `SetValue` throws.
                this.correctionSettingsController.BeginTransaction(true);
                this.correctionSettingsController.SetValue<IPerspectiveCorrection>(k => k.Mode, this.PerspectiveMode, true, true);
                this.correctionSettingsController.SetValue<IPerspectiveCorrection>(k => k.Points, multiPoints, true, true);
            }
            finally
            {
                // Writing `Points` also raises `ValueChanged`, which clears `IsInitialized`, so
                // the handles are reloaded from these values.
                this.correctionSettingsController.EndTransaction();
            }

            this.SelectedHandle = null;
        }

        /// <summary>
        /// `IsInitialized` is cleared even without a controller. The next `InitializeIfNeedeed`
        /// then falls back to the subclass defaults.
        /// </summary>
        public void Reset()
        {
            if (this.correctionSettingsController != null && this.correctionSettingsController.HasDefaultValue<IPerspectiveCorrection>(k => k.Points))
            {
                var multiPoints = (MultiPoints)this.correctionSettingsController.GetDefaultValue<IPerspectiveCorrection>(k => k.Points);
                // The default points are tagged with this context's mode before being written
                // back.
                multiPoints.Mode = this.PerspectiveMode;

                try
                {
                    this.correctionSettingsController.BeginTransaction(true);
                    this.correctionSettingsController.SetValue<IPerspectiveCorrection>(k => k.Mode, this.PerspectiveMode, true, true);
                    this.correctionSettingsController.SetValue<IPerspectiveCorrection>(k => k.Points, multiPoints, true, true);
                }
                finally
                {
                    this.correctionSettingsController.EndTransaction();
                }
            }

            this.IsInitialized = false;
            this.SelectedHandle = null;
        }

        protected LineControl CreateLineControl(ToolLineHandle toolLineHandle, ToolColor toolColor)
        {
            if (toolLineHandle == null)
            {
                throw new ArgumentNullException("toolLineHandle");
            }

            return new LineControl(toolLineHandle, toolColor)
            {
                CrossLineColor = CrossLineColor,
                InnerRadius = InnerHandleRadius,
                OuterRadius = OuterHandleRadius
            };
        }

        internal abstract void DrawControls(Connection gpuConnection, DisplayArea displayArea);

        protected abstract Point[] GetDefaultPoints();

        /// <summary>
        /// `projectedPoints[i]` and `ToolPointHandles[i]` are built on the same object, so one
        /// index names the same point in both arrays.
        /// </summary>
        private void CreateHandles()
        {
            this.ToolPointHandles = new IToolPointHandle[this.PointCount];
            this.projectedPoints = new IProjectedPoint[this.PointCount];

            for (int i = 0; i < this.PointCount; i++)
            {
                this.projectedPoints[i] = new CachedProjectedPoint(new ProjectedPoint("Keystoning", "Crop"));
                this.ToolPointHandles[i] = new ToolPointHandle(new ToolPoint(this.projectedPoints[i]), OuterHandleRadius);
            }
        }

        /// <summary>
        /// Returns true only when every point converts; on success each projected point is set from
        /// its normalized position.
        /// </summary>
        private Boolean SetupHandles(DisplayArea displayArea)
        {
            NormalizedPoint[] points;
            MultiPoints multiPoints = null;
            PerspectiveMode perspectiveMode = PerspectiveMode.None;

            if (this.correctionSettingsController != null)
            {
                multiPoints = this.correctionSettingsController.GetValue<IPerspectiveCorrection>(x => x.Points) as MultiPoints;

                var value = this.correctionSettingsController.GetValue<IPerspectiveCorrection>(x => x.Mode);

                if (value != null)
                {
                    perspectiveMode = (PerspectiveMode)value;
                }
            }

            // `&&` binds tighter than `||`, so this is true when switching between OctaPoints and
            // either four-point mode. Example: this mode is Parallel and the stored mode is
            // OctaPoints, which gives true, so the defaults are used instead of the other layout's
            // points.
            bool fromVoidToOnlyPointRearrangmentOrFromPointRearangmentToVoid =
                (this.PerspectiveMode == PerspectiveMode.Parallel || this.PerspectiveMode == PerspectiveMode.Rectangle)
                && perspectiveMode == PerspectiveMode.OctaPoints
                || (this.PerspectiveMode == PerspectiveMode.OctaPoints)
                && (perspectiveMode == PerspectiveMode.Parallel || perspectiveMode == PerspectiveMode.Rectangle);

            if (multiPoints == null || multiPoints.IsEmpty(this.PerspectiveMode) || fromVoidToOnlyPointRearrangmentOrFromPointRearangmentToVoid)
            {
                var defaultPositions = this.GetDefaultPoints();
                // The defaults are rotated to the current screen orientation before being treated
                // as normalized points.
                points = defaultPositions.Select(p => (NormalizedPoint)displayArea.ZoomManager.RotateWithScreenOrientation(p)).ToArray();
            }
            else
            {
                // The stored object's mode is overwritten, so `ToNormalizedPoints` yields points
                // for this context's layout.
                multiPoints.Mode = this.PerspectiveMode;
                points = multiPoints.ToNormalizedPoints();
            }

            // `points[i]` is both the input and the out target. If any conversion fails, no
            // projected point is changed and false is returned.
            if (Enumerable.Range(0, this.PointCount).All(i => NormalizedPoint.TryCreateFromNormalizedCoordinates(points[i], "Keystoning", this.ProjectionContext, out points[i])))
            {
                Enumerable.Range(0, this.PointCount).ForEach(i => this.projectedPoints[i].SetFromSourceCoordinates(points[i]));
                return true;
            }

            return false;
        }

        private void SetCorrectionFilter(DisplayArea displayArea)
        {
            displayArea.ViewerContext.SetToolPreviewFilter(new PartialCorrectionFilter("Crop"));
            // Switches the display area to the tool filter installed on the line above.
            displayArea.UseToolFilter = true;
        }

        private void RegisterEvents()
        {
            if (this.correctionSettingsController != null)
            {
                this.correctionSettingsController.ValueChanged += this.OnValueChanged;
            }
        }

        private void UnregisterEvents()
        {
            if (this.correctionSettingsController != null)
            {
                this.correctionSettingsController.ValueChanged -= this.OnValueChanged;
            }
        }

        /// <summary>
        /// Only a change to `Points` of the perspective correction clears `IsInitialized`; a `Mode`
        /// change alone leaves the handles as they are.
        /// </summary>
        private void OnValueChanged(Type correctionType, String propertyName, Boolean isUndoRedoTransaction)
        {
            if (correctionType == typeof(IPerspectiveCorrection))
            {
                if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<IPerspectiveCorrection>(x => x.Points))
                {
                    this.IsInitialized = false;
                }
            }
        }

        /// <summary>
        /// Acts as the predicate for `FirstOrDefault` in `UpdateMouseOverStatuses`: it tests the
        /// handle and then reports the result.
        /// </summary>
        private Boolean UpdateHandleMouseOverStatus(DisplayArea displayArea, Point mousePoint, IToolHandle toolHandle)
        {
            toolHandle.UpdateMouseOverStatus(displayArea, this.ProjectionContext, mousePoint);

            return toolHandle.IsMouseOver;
        }
    }
}
