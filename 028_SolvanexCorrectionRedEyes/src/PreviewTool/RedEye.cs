/*
 * Shows one red eye on the preview as a tool control. It holds a quadrangle control built from an
 * IRedEyeRegion, an editable ellipse control built from an IPupil, or both, and passes the
 * IToolControl calls to the current one: the ellipse when it exists, otherwise the quadrangle. An
 * eye built from a pupil is manual from the start. One built from a region is not manual until it
 * is moved or switched. GetInputRegion returns a value only while the eye is not manual, and
 * GetInputPupil only once it is. Switching an auto-detected eye to manual gives it a new GUID id
 * and rebuilds its shapes under that id.
 */
namespace Solvanex.Correction.RedEyes.PreviewTool
{
    using System;
    using System.Linq;
    using System.Windows;

    using LandeZa.OpticsPro.Interfaces;
    
    using PelveNex.UI.UI.Tools;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.GPU;
    using PelveNex.UI.UI.ZoomManager;
    using PelveNex.UI.UI.Viewing.Display;

    using PostSharp.Patterns.Contracts;

    public class RedEye : IDisposable, IToolControl
    {
        /// <summary>
        /// Passed with the projected corner points to each BoundingBox that CreateRegionControl
        /// builds.
        /// </summary>
        private const int HandleRadiusSensitivity = 5;

        private readonly ZoomManager zoomManager;

        /// <summary>
        /// Decides which of GetInputRegion and GetInputPupil returns a value.
        /// </summary>
        private bool isManual;
        private IPupil pupil;
        private IRedEyeRegion redEyeRegion;
        private EditableEllipseControl editablePupilControl;
        private QuadrangleControl quadrangleControl;

        /// <summary>
        /// Only the quadrangle control exists at first, so CurrentToolControl is the quadrangle
        /// until UpdatePupil finds a pupil with this Id.
        /// </summary>
        public RedEye([NotNull]IRedEyeRegion redEyeRegion, ZoomManager zoomManager) : this(redEyeRegion.Id, zoomManager)
        {
            UpdateRegion(redEyeRegion);
        }

        /// <summary>
        /// No quadrangle control is ever built here, so TryResizeQuadrangle returns false and
        /// GetInputRegion returns null.
        /// </summary>
        public RedEye([NotNull] IPupil pupil, ZoomManager zoomManager) : this(pupil.Id, zoomManager)
        {
            this.UpdatePupil(pupil);
            this.isManual = true;
        }

        private RedEye([Required] string id, [NotNull]ZoomManager zoomManager)
        {
            this.Id = id;
            this.zoomManager = zoomManager;
        }

        public event Action<IToolControl> Deleted;

        public string Id { get; private set; }

        public bool IsRemovable
        {
            get
            {
                return this.CurrentToolControl.IsRemovable;
            }

            set
            {
                this.CurrentToolControl.IsRemovable = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.CurrentToolControl.IsSelected;
            }

            set
            {
                this.CurrentToolControl.IsSelected = value;
            }
        }

        public bool IsMouseOver
        {
            get
            {
                return this.CurrentToolControl.IsMouseOver;
            }

            set
            {
                this.CurrentToolControl.IsMouseOver = value;
            }
        }

        public Position GetMouseOverPosition()
        {
            return this.CurrentToolControl.GetMouseOverPosition();
        }

        /// <summary>
        /// Returns false when there is no quadrangle control, which is the case for eyes built from
        /// a pupil.
        /// </summary>
        public bool TryResizeQuadrangle(DisplayArea displayArea, IProjectionContext projectionContext, Point point, Vector delta, bool clampToBorders)
        {
            return this.quadrangleControl?.TryResize(displayArea, projectionContext, point, delta, clampToBorders) ?? false;
        }

        public void Draw(Connection connection, DisplayArea displayArea, IProjectionContext projectionContext)
        {
            this.CurrentToolControl.Draw(connection, displayArea, projectionContext);
        }

        public void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext projectionContext, Point mousePoint)
        {
            this.CurrentToolControl.UpdateMouseOverStatus(displayArea, projectionContext, mousePoint);
        }

        public void UpdateMouseDownStatus(Point mousePoint)
        {
            // These two calls use a null check, so mouse down and mouse up do nothing when neither
            // control exists.
            this.CurrentToolControl?.UpdateMouseDownStatus(mousePoint);
        }

        public void UpdateMouseUpStatus(Point mousePoint)
        {
            this.CurrentToolControl?.UpdateMouseUpStatus(mousePoint);
        }

        public IToolHandle GetMouseOverHandle()
        {
            return this.CurrentToolControl.GetMouseOverHandle();
        }

        public IToolHandle GetSelectedHandle()
        {
            return this.CurrentToolControl.GetSelectedHandle();
        }

        public void ResetSelection()
        {
            this.CurrentToolControl.ResetSelection();
        }

        public void TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext projectionContext, Point screenPoint, Vector delta, bool clampToBorders)
        {
            // Moving an eye that has a pupil first makes it manual. After the move, GetInputPupil
            // returns the pupil and GetInputRegion returns null.
            this.SwitchToManualPupil();
            this.CurrentToolControl.TryMoveFromScreenCoordinates(displayArea, projectionContext, screenPoint, delta, clampToBorders);
        }

        public double GetArea(DisplayArea displayArea, IProjectionContext projectionContext)
        {
            return this.CurrentToolControl.GetArea(displayArea, projectionContext);
        }

        public void Dispose()
        {
            // OnControlDeleted is unhooked before disposal, so the disposed control can no longer
            // raise Deleted on this eye.
            if (this.editablePupilControl != null)
            {
                this.editablePupilControl.Deleted -= OnControlDeleted;
                this.editablePupilControl.Dispose();
            }
        }

        #region Update positions
        public IRedEyeRegion GetInputRegion()
        {
            if (this.isManual)
            {
                return null;
            }

            // Reads the corners from the quadrangle control rather than from redEyeRegion, so
            // resizes made on screen are included, and converts each corner back to source
            // coordinates.
            var screenPoints = this.quadrangleControl.Quadrangle.Points;
            Point[] outputPoints = screenPoints.Select(x => (Point) x.GetInSourceCoordinates(false)).ToArray();

            return new RedEyeRegion(this.Id, outputPoints);
        }

        public IPupil GetInputPupil()
        {
            return this.isManual ? this.pupil : null;
        }

        public void UpdatePupil(System.Collections.Generic.IEnumerable<IPupil> outputPupils)
        {
            // If no pupil matches, the current pupil stays as it is. SingleOrDefault throws
            // InvalidOperationException if more than one pupil has this Id.
            IPupil pupil = outputPupils.SingleOrDefault(x => x.Id == this.Id);

            if (pupil != null)
            {
                this.UpdatePupil(pupil);
            }
        }
        #endregion

        #region Handling pupil and region
        public void SwitchToManualRegion()
        {
            // Acts only on a non-manual, auto-detected region. The GUID id never starts with
            // "Detected", so the rebuilt region reports IsAutoDetected false and the switch cannot
            // run twice.
            if (!this.isManual && this.redEyeRegion?.IsAutoDetected == true)
            {
                this.Id = Guid.NewGuid().ToString();
                this.redEyeRegion = new RedEyeRegion(this.Id, this.redEyeRegion.Points);
                this.UpdateRegion(this.redEyeRegion);
                
                if (this.pupil != null)
                {
                    // The pupil, if any, is copied under the new id with its shape and darkness.
                    this.UpdatePupil(new Pupil(this.Id, this.pupil));
                }
            }
        }

        public void SwitchToManualPupil()
        {
            // redEyeRegion is non-null here, because only the region constructor leaves isManual
            // false. isManual is set even when the id is kept.
            if (!this.isManual && this.pupil != null)
            {
                this.isManual = true;

                if (this.redEyeRegion.IsAutoDetected)
                {
                    this.Id = Guid.NewGuid().ToString();
                    this.UpdatePupil(new Pupil(this.Id, this.pupil));
                }
            }
        }

        /// <summary>
        /// The delta is the current point minus the mouse-down point. For example, a press at
        /// (10,10) and a current point of (14,12) give (4,2). A selected handle moves without
        /// clamping. Otherwise the quadrangle is resized and clamped to the borders.
        /// </summary>
        public void EditSelectedHandle(DisplayArea displayArea, IProjectionContext projectionContext, Point screenMousePoint, Point mouseDownPoint)
        {
            var selectedHandle = this.GetSelectedHandle();

            if (selectedHandle != null)
            {
                selectedHandle.TryMoveFromScreenCoordinates(displayArea, projectionContext, screenMousePoint, screenMousePoint - mouseDownPoint, false);
            }
            else
            {
                this.TryResizeQuadrangle(displayArea, projectionContext, screenMousePoint, screenMousePoint - mouseDownPoint, true);
            }
        }

        /// <summary>
        /// The pupil control takes precedence, so once a pupil is attached, drawing, hit testing,
        /// selection and area all go to the ellipse. The value is null when neither control exists.
        /// </summary>
        private IToolControl CurrentToolControl => (IToolControl) this.editablePupilControl ?? this.quadrangleControl;

        /// <summary>
        /// The ellipse control is created once and then updated in place, so OnControlDeleted is
        /// subscribed only once. A null pupil clears the field but keeps the existing control.
        /// </summary>
        private void UpdatePupil(IPupil newPupil)
        {
            this.pupil = newPupil;

            if (this.pupil != null)
            {
                IProjectedEllipse projectedPupil = new CachedProjectedEllipse(this.pupil, this.zoomManager);

                if (this.editablePupilControl == null)
                {
                    this.editablePupilControl = new EditableEllipseControl(projectedPupil, this.zoomManager);
                    this.editablePupilControl.Deleted += this.OnControlDeleted;
                }
                else
                {
                    this.editablePupilControl.Update(projectedPupil, this.zoomManager);
                }
            }
        }

        /// <summary>
        /// Each non-null region replaces the quadrangle control with a new one. A null region
        /// leaves the previous control in place.
        /// </summary>
        private void UpdateRegion(IRedEyeRegion region)
        {
            this.redEyeRegion = region;

            if (this.redEyeRegion != null)
            {
                this.quadrangleControl = this.CreateRegionControl(this.redEyeRegion);
            }
        }

        private QuadrangleControl CreateRegionControl(IRedEyeRegion region)
        {
            IProjectedPoint[] projectedPoints = region.Points.Select(this.CreateProjectedPoint).ToArray();
            var boundingBox = new BoundingBox(projectedPoints, HandleRadiusSensitivity);
            var control = new QuadrangleControl(boundingBox);

            return control;
        }
        #endregion
        
        #region Helpers
        /// <summary>
        /// Re-raises the inner control's Deleted event with this RedEye as the argument, so
        /// listeners receive the eye rather than the inner control.
        /// </summary>
        private void OnControlDeleted(IToolControl control)
        {
            this.Deleted?.Raise(this);
        }

        private IProjectedPoint CreateProjectedPoint(Point point)
        {
            // The point is built empty and cached, then placed from the normalized source point.
            IProjectedPoint projectedPoint = new CachedProjectedPoint(new ProjectedPoint(null, null));
            projectedPoint.SetFromSourceCoordinates(new NormalizedPoint(point));
            return projectedPoint;
        }
        #endregion
    }
}
