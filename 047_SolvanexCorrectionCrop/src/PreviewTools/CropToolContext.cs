namespace Solvanex.Correction.Crop.PreviewTools
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Threading;
    using Solvanex.Correction.Crop.Interfaces;
    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.UI.UI.Viewing;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Tools;

    using Drawing = System.Drawing;

    /// <summary>
    /// Recadrage context
    /// </summary>
    public class CropToolContext : PreviewToolContext
    {
        #region constants
        /// <summary>
        /// Defines the extra catch distance for points.
        /// </summary>
        private const double CatchToleranceForHandler = 10.0;

        /// <summary>
        /// Defines the extra catch distance for lines.
        /// </summary>
        private const double CatchToleranceForLine = 5.0;

        /// <summary>
        /// The active property name
        /// </summary>
        private static readonly string ActivePropertyName = ((Expression<Func<ICropCorrection, object>>)(c => c.Active)).GetPropertyNameFromExpression();

        /// <summary>
        /// The crop rectangle property name
        /// </summary>
        private static readonly string CropRectanglePropertyName = ((Expression<Func<ICropCorrection, object>>)(c => c.CropRectangle)).GetPropertyNameFromExpression();

        /// <summary>
        /// The crop auto property name
        /// </summary>
        private static readonly string CropAutoPropertyName = ((Expression<Func<ICropCorrection, object>>)(c => c.CropAuto)).GetPropertyNameFromExpression();
        #endregion

        #region fields
        /// <summary>
        /// Customize context service
        /// </summary>
        private static readonly ICustomizeContextService CustomizeContextService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<ICustomizeContextService>();

        /// <summary>
        /// The controller of the correction.
        /// </summary>
        private readonly CorrectionSettingsController controller;

        /// <summary>
        /// The previous ratio
        /// </summary>
        private float? previousRatio;

        /// <summary>
        /// The fixed aspect ratio
        /// </summary>
        private float fixedAspectRatio;

        /// <summary>
        /// Crop size label
        /// </summary>
        private CropSizeLabel cropSizeLabel;

        /// <summary>
        /// The is temporary unconstraint
        /// </summary>
        private bool isTemporaryUnconstraint;

        /// <summary>
        /// The is temporary keep aspect ratio
        /// </summary>
        private bool isTemporaryKeepAspectRatio;

        #endregion

        #region ctor
        /// <summary>
        /// Construct an instance of <see cref="CropToolContext"/> given area and a crop ratio provider.
        /// </summary>
        /// <param name="area">The area to which this tool context is tied.</param>
        /// <param name="cropRatioProvider">The crop ratio provider.</param>
        /// <exception cref="ArgumentNullException"><paramref name="area"/> is null.</exception>
        public CropToolContext(DisplayArea area, ICropRatioProvider cropRatioProvider)
            : base(area)
        {
            if (area == null)
            {
                throw new ArgumentNullException("area");
            }

            // Without an active customize context the constructor stops here, leaving the
            // controller and the size label null and subscribing to nothing; members that read the
            // controller directly will then fail.
            if (CustomizeContextService.Context == null)
            {
                return;
            }

            this.controller = (CorrectionSettingsController)CustomizeContextService.Context.Controller;

            // The size label is created on the dispatcher thread, because it may build UI objects;
            // DispatchSync blocks until it exists, so later members can rely on it.
            DispatcherHelper.Instance.DispatchSync(() => this.cropSizeLabel = new CropSizeLabel(cropRatioProvider), DispatcherPriority.Normal);

            this.controller.ValueChanged += this.ControllerValueChanged;
            this.controller.FeedbackValuesChanged += this.OnFeedbackValuesChanged;

            // Both geometry sources feed GeometryChanged, so listeners rebuild their pre-transform
            // after a preview resize or a projection change alike.
            this.AreaDown.ViewerContext.IntermediateItem.PreviewSizeChanged += this.RaiseImageSizeChanged;
            this.AreaDown.ViewerContext.IntermediateItem.ProjectionContext.Changed += this.OnProjectionContextChanged;

            // The filter is set last, after the event wiring, so the preview is limited to the
            // crop correction only when a controller is present.
            this.SetCorrectionFilter(area);
        }
        #endregion

        #region CorrectionToolContext Members
        /// <summary>
        /// Releases any resources held by the current instance.
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribing from the viewer item is needed even when the constructor returned
            // early, because these handlers were never added then and removing them is harmless.
            this.AreaDown.ViewerContext.IntermediateItem.ProjectionContext.Changed -= this.OnProjectionContextChanged;
            this.AreaDown.ViewerContext.IntermediateItem.PreviewSizeChanged -= this.RaiseImageSizeChanged;

            if (this.controller != null)
            {
                this.controller.ValueChanged -= this.ControllerValueChanged;
                this.controller.FeedbackValuesChanged -= this.OnFeedbackValuesChanged;
            }

            if (this.cropSizeLabel != null)
            {
                this.cropSizeLabel.Dispose();
                this.cropSizeLabel = null;
            }

            // Clearing both events drops every subscriber, so a disposed context cannot keep
            // listeners alive or call them again.
            this.CropRectChanged = null;
            this.GeometryChanged = null;

            base.Dispose();
        }
        #endregion

        #region events
        /// <summary>
        /// This event is raised when the crop rect has changed.
        /// </summary>
        internal event Action<CropToolContext, Rect> CropRectChanged;

        /// <summary>
        /// This event is raised when the geometry of the Display has changed.
        /// This informs the user to create the pre-transform for proper rendering.
        /// </summary>
        internal event Action<CropToolContext> GeometryChanged;
        #endregion

        #region properties
        /// <summary>
        /// Gets crop ratio given the controller.
        /// </summary>
        public float CropRatio
        {
            // No null check on the controller here, unlike the other properties; this is only
            // valid when the constructor found a context.
            get { return this.controller.GetValueOrDefault<ICropCorrection, float>(c => c.CropRatio); }
        }

        /// <summary>
        /// Gets or sets a value that indicates if the tool computes automatically the crop rectangle.
        /// </summary>
        public bool AutoCrop
        {
            get
            {
                return this.controller != null && this.controller.GetValueOrDefault<ICropCorrection, bool>(a => a.CropAuto);
            }

            set
            {
                if (this.controller != null)
                {
                    this.controller.SetValue<ICropCorrection>(a => a.CropAuto, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the activation of the tool.
        /// </summary>
        public bool CropActive
        {
            get
            {
                return this.controller != null && this.controller.GetValueOrDefault<ICropCorrection, bool>(a => a.Active);
            }

            set
            {
                if (this.controller != null)
                {
                    this.controller.SetValue<ICropCorrection>(a => a.Active, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the crop rectangle
        /// </summary>
        public Rect CropRect
        {
            get
            {
                var crop = Drawing.RectangleF.Empty;
                if (this.controller != null)
                {
                    // In auto mode the rectangle comes from the engine's feedback value rather
                    // than the stored setting, so it reflects the last computed result.
                    if (this.AutoCrop)
                    {
                        object value;
                        if (this.controller.TryGetFeedbackValue<ICropCorrection>(c => c.CropRectangleAuto, out value))
                        {
                            crop = (Drawing.RectangleF)value;
                        }
                    }
                    else
                    {
                        if (this.controller.HasValue<ICropCorrection>(a => a.CropRectangle))
                        {
                            crop = (Drawing.RectangleF)this.controller.GetValue<ICropCorrection>(a => a.CropRectangle);
                        }
                        else
                        {
                            crop = Drawing.RectangleF.Empty;
                        }
                    }
                }

                // An empty, missing or negative-sized rectangle is reported as Rect.Empty, so
                // callers test one value for "no crop".
                return crop != Drawing.RectangleF.Empty && crop.Width >= 0 && crop.Height >= 0 ?
                    new Rect(crop.X, crop.Y, crop.Width, crop.Height)
                    : Rect.Empty;
            }

            set
            {
                if (this.controller != null)
                {
                    // The transaction groups the rectangle change with turning auto off, so
                    // listeners and undo see one change rather than two.
                    using (this.controller.OpenTransaction())
                    {
                        // Rect.Empty is stored as the setting's default value rather than as an
                        // empty rectangle.
                        this.controller.SetValue<ICropCorrection>(c => c.CropRectangle, value == Rect.Empty ? this.controller.GetDefaultValue<ICropCorrection>(c => c.CropRectangle) : new Drawing.RectangleF((float)value.X, (float)value.Y, (float)value.Width, (float)value.Height));
                        // Setting a manual rectangle always leaves auto crop off, otherwise the
                        // getter would keep returning the auto feedback rectangle.
                        this.AutoCrop = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets controller of the correction.
        /// </summary>
        internal CorrectionSettingsController Controller
        {
            get { return this.controller; }
        }
        #endregion

        #region methods
        /// <summary>
        /// Determines whether [is image rotated] [the specified area].
        /// </summary>
        /// <param name="area">The display area.</param>
        /// <returns><c>true</c> if the image has been rotated, <c>false</c> otherwise.</returns>
        public static bool IsImageRotated(DisplayArea area)
        {
            var rotation = area.GetRotation();
            return (rotation == ImageRotation.Clockwise90) || (rotation == ImageRotation.Clockwise270);
        }

        /// <summary>
        /// Gets the crop handle to manipulate following the position of the pointer.
        /// </summary>
        /// <param name="area">The display area.</param>
        /// <param name="crop">The crop as it appears in the display area.</param>
        /// <param name="iPt">Position in the image.</param>
        /// <returns>The handle associated.</returns>
        public CropHandle GetObjectOnPt(DisplayArea area, Rect crop, Point iPt)
        {
            // The order of checks sets precedence: corners first, then edge midpoints, then edges,
            // then the interior. Where catch zones overlap on a small crop, a corner always wins.
            if (crop.IsEmpty)
            {
                return CropHandle.OutsideRect;
            }

            if (this.IsOnHandler(area, iPt, crop.TopLeft))
            {
                return CropHandle.HandleTopLeft;
            }

            if (this.IsOnHandler(area, iPt, crop.TopRight))
            {
                return CropHandle.HandleTopRight;
            }

            if (this.IsOnHandler(area, iPt, crop.BottomRight))
            {
                return CropHandle.HandleBottomRight;
            }

            if (this.IsOnHandler(area, iPt, crop.BottomLeft))
            {
                return CropHandle.HandleBottomLeft;
            }

            // Midpoint of the top edge; for a crop at X 100 with width 200 this is X 200.
            var topCenter = new Point(crop.X + (crop.Width / 2), crop.Top);
            if (this.IsOnHandler(area, iPt, topCenter))
            {
                return CropHandle.HandleTop;
            }

            var rightCenter = new Point(crop.Right, crop.Y + (crop.Height / 2));
            if (this.IsOnHandler(area, iPt, rightCenter))
            {
                return CropHandle.HandleRight;
            }

            var bottomCenter = new Point(crop.X + (crop.Width / 2), crop.Bottom);
            if (this.IsOnHandler(area, iPt, bottomCenter))
            {
                return CropHandle.HandleBottom;
            }

            var leftCenter = new Point(crop.Left, crop.Y + (crop.Height / 2));
            if (this.IsOnHandler(area, iPt, leftCenter))
            {
                return CropHandle.HandleLeft;
            }

            if (this.IsOnLine(area, iPt, crop.TopLeft, crop.TopRight))
            {
                return CropHandle.Line0;
            }

            if (this.IsOnLine(area, iPt, crop.TopRight, crop.BottomRight))
            {
                return CropHandle.Line1;
            }

            if (this.IsOnLine(area, iPt, crop.BottomRight, crop.BottomLeft))
            {
                return CropHandle.Line2;
            }

            if (this.IsOnLine(area, iPt, crop.BottomLeft, crop.TopLeft))
            {
                return CropHandle.Line3;
            }

            // Reached only when no handle or edge caught the point, so the interior means moving
            // the whole frame.
            if (crop.Contains(new Point(iPt.X, iPt.Y)))
            {
                return CropHandle.InsideRect;
            }

            return CropHandle.OutsideRect;
        }

        /// <summary>
        /// Returns the current ratio.
        /// </summary>
        /// <returns>
        /// The current aspect ratio
        /// </returns>
        public float GetRatio()
        {
            // A ratio of -1 stands for a free aspect ratio, and negative values are treated as
            // free below.
            var current = this.CropRatio;

            // Check that we don't have a temporary constrainst in order to return the saved aspect ratio if necessary
            if (this.isTemporaryKeepAspectRatio)
            {
                // If CropRatio is free we need to return a fixed one so the user can change ratio while pressing key
                if (MathHelper.IsEqualTo(current, -1) || this.isTemporaryUnconstraint)
                {
                    return this.fixedAspectRatio;
                }
            }

            // Check that we don't have a temporary unconstrainst in order to return a free aspect ratio
            if (this.isTemporaryUnconstraint || current < 0)
            {
                return -1;
            }

            // The stored ratio is passed through the corrected item's projection context, so the
            // value returned is the one in display geometry, not always the raw setting.
            return CropHelper.ComputeRatio(current, this.AreaDown.ViewerContext.CorrectedItem.ProjectionContext);
        }

        /// <summary>
        /// Toggle the unconstrain mode temporarily.
        /// </summary>
        /// <param name="unconstraint">if set to <c>true</c> the aspect ratio will be free.</param>
        public void ToggleUnconstraint(bool unconstraint)
        {
            // Only a change of state acts, so repeated key events do not overwrite previousRatio
            // with the -1 set below.
            if (unconstraint != this.isTemporaryUnconstraint)
            {
                this.isTemporaryUnconstraint = unconstraint;

                if (this.isTemporaryUnconstraint)
                {
                    // The current ratio is saved before it is forced to -1, so releasing the key
                    // can restore it.
                    this.previousRatio = this.controller.GetValueOrDefault<ICropCorrection, float>(c => c.CropRatio);
                    this.controller.SetValue<ICropCorrection>(c => c.CropRatio, -1.0f);
                }
                else
                {
                    this.RestoreCropRatio();
                }
            }
        }

        /// <summary>
        /// Toggle the constrain mode temporarily.
        /// </summary>
        /// <param name="keepAspectRatio">if set to <c>true</c> the current aspect ratio will be fixed.</param>
        /// <param name="newFixedAspectRatio">The new fixed aspect ratio.</param>
        public void ToggleKeepAspectRatio(bool keepAspectRatio, float newFixedAspectRatio)
        {
            if (keepAspectRatio != this.isTemporaryKeepAspectRatio)
            {
                this.isTemporaryKeepAspectRatio = keepAspectRatio;
                // The fixed ratio is also updated on release, but GetRatio reads it only while
                // keep-ratio is on.
                this.fixedAspectRatio = newFixedAspectRatio;

                // A saved ratio of 0 is restored as soon as keep-ratio toggles, but only when the
                // unconstraint key is not held, since that mode still needs -1.
                if (!this.isTemporaryUnconstraint
                    && this.previousRatio.HasValue
                    && MathHelper.IsEqualTo(this.previousRatio.GetValueOrDefault(), 0))
                {
                    // It means that previously, we forced a free ratio (auto), but we want to keep
                    // the same preference as the beginning, so we restore it.
                    this.RestoreCropRatio();
                }
            }
        }

        /// <summary>
        /// Resets all temporary constraints.
        /// </summary>
        public void ResetConstraint()
        {
            // previousRatio is dropped without restoring, so any -1 already written to the
            // controller stays in place.
            this.isTemporaryKeepAspectRatio = false;
            this.isTemporaryUnconstraint = false;
            this.previousRatio = null;
        }

        /// <summary>
        /// Determines whether the specific point is inside the boundaries of the specified handler.
        /// </summary>
        /// <param name="area">The display area.</param>
        /// <param name="pointInImage">The point to test.</param>
        /// <param name="pointHandle">Position of the handle.</param>
        /// <returns><c>true</c> if the point is inside the boundaries of the handler, <c>false</c> otherwise.</returns>
        public bool IsOnHandler(DisplayArea area, Point pointInImage, Point pointHandle)
        {
            var x = (float)(pointInImage.X - pointHandle.X);
            var y = (float)(pointInImage.Y - pointHandle.Y);
            var distance = Math.Sqrt((x * x) + (y * y));
            // The tolerance is in screen pixels divided by zoom, so the catch zone stays the same
            // size on screen; at zoom 2 it is 5 image units.
            return distance <= CatchToleranceForHandler / area.ZoomManager.Zoom;
        }

        /// <summary>
        /// Determines whether the specific point is inside the boundaries of the specified line.
        /// </summary>
        /// <param name="area">The display area.</param>
        /// <param name="pointInImage">The point to test.</param>
        /// <param name="pointLine1">The first extremity of the line.</param>
        /// <param name="pointtLine2">The second extremity of the line</param>
        /// <returns><c>true</c> if the point is inside the boundaries of the line, <c>false</c> otherwise.</returns>
        public bool IsOnLine(DisplayArea area, Point pointInImage, Point pointLine1, Point pointtLine2)
        {
            // Distance between pt1 and pt2
            var l = new PelveNex.GPU.Vector2D((float)(pointtLine2.X - pointLine1.X), (float)(pointtLine2.Y - pointLine1.Y));
            var norm = Math.Sqrt(Math.Pow(l.x, 2) + Math.Pow(l.y, 2));

            // Distance between pt1 and pt
            var v1 = new PelveNex.GPU.Vector2D((float)(pointInImage.X - pointLine1.X), (float)(pointInImage.Y - pointLine1.Y));
            var norm2 = Math.Sqrt(Math.Pow(v1.x, 2) + Math.Pow(v1.y, 2));

            // The two length checks limit the catch to the segment and use an unscaled 5-unit
            // margin, so a point beyond an end does not match the whole infinite line.
            if (norm2 > norm + CatchToleranceForLine)
            {
                return false;
            }

            // Distance between pt and pt2
            var v2 = new PelveNex.GPU.Vector2D((float)(pointtLine2.X - pointInImage.X), (float)(pointtLine2.Y - pointInImage.Y));
            var norm3 = Math.Sqrt(Math.Pow(v2.x, 2) + Math.Pow(v2.y, 2));

            if (norm3 > norm + CatchToleranceForLine)
            {
                return false;
            }

            // The cross product of the two vectors divided by the segment length is the
            // perpendicular distance to the line; a zero-length segment gives a division by zero.
            var d = Math.Abs((v1.x * v2.y) - (v1.y * v2.x)) / norm;

            return d <= CatchToleranceForLine / area.ZoomManager.Zoom;
        }

        /// <summary>
        /// Gets a texture containing the size of the crop.
        /// </summary>
        /// <param name="width">Width of the crop.</param>
        /// <param name="height">Height of the crop.</param>
        /// <returns>A texture containing the size</returns>
        public PelveNex.GPU.Texture GetCropSizeLabel(double width, double height)
        {
            // Requires the label built in the constructor, so this fails when no context existed.
            return this.cropSizeLabel.GetTexture(width, height);
        }

        /// <summary>
        /// Restores the crop ratio.
        /// </summary>
        private void RestoreCropRatio()
        {
            if (this.previousRatio != null)
            {
                // The value is set before clearing, and clearing afterwards ensures a second
                // release cannot write a stale ratio.
                this.controller.SetValue<ICropCorrection>(c => c.CropRatio, this.previousRatio);
                this.previousRatio = null;
            }
        }

        /// <summary>
        /// Controllers the value changed.
        /// </summary>
        /// <param name="correctionType">Type of the correction.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="isUndoRedoTransaction">if set to <c>true</c> [is undo redo transaction].</param>
        private void ControllerValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            // The controller raises changes for every correction; only crop settings matter here.
            if (correctionType != typeof(ICropCorrection))
            {
                return;
            }

            if (propertyName == ActivePropertyName)
            {
                // When the tool is deactivated, listeners get an empty rectangle, which hides the
                // frame.
                this.RaiseCropChanged(this.CropActive ? this.CropRect : Rect.Empty);
            }
            else if (propertyName == CropRectanglePropertyName || (propertyName == CropAutoPropertyName && !this.AutoCrop))
            {
                if (this.controller.HasValue<ICropCorrection>(c => c.CropRectangle))
                {
                    var crop = (Drawing.RectangleF)this.controller.GetValue<ICropCorrection>(c => c.CropRectangle);
                    this.RaiseCropChanged(crop.IsEmpty ? Rect.Empty : new Rect(crop.X, crop.Y, crop.Width, crop.Height));
                }
            }
        }

        /// <summary>
        /// Called when Feedbacks values changed.
        /// </summary>
        /// <param name="parameters">Values updated</param>
        /// <param name="updateSource">Defines how the rendering was triggered</param>
        private void OnFeedbackValuesChanged(Dictionary<Type, List<string>> parameters, UpdateSource updateSource)
        {
            // The auto rectangle is only read after a demosaicing update, the trigger on which it
            // is taken to be fresh.
            if (updateSource == UpdateSource.Prepare)
            {
                if (this.AutoCrop)
                {
                    object value;
                    this.controller.TryGetFeedbackValue<ICropCorrection>(c => c.CropRectangleAuto, out value);

                    if (value != null)
                    {
                        var crop = (Drawing.RectangleF)value;
                        this.RaiseCropChanged(crop.IsEmpty ? Rect.Empty : new Rect(crop.X, crop.Y, crop.Width, crop.Height));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the viewer filter.
        /// </summary>
        /// <param name="area">The active display area.</param>
        private void SetCorrectionFilter(DisplayArea area)
        {
            if (area != null)
            {
                var partialFilter = new Solvanex.Correction.Common.CorrectionFilters.PartialCorrectionFilter("Crop");
                area.ViewerContext.SetToolPreviewFilter(partialFilter);
                area.UseToolFilter = true;
            }
        }

        /// <summary>
        /// Raises the crop changed.
        /// </summary>
        /// <param name="rect">New rectangle</param>
        private void RaiseCropChanged(Rect rect)
        {
            // Copying the delegate first keeps the null check and the call on the same list if a
            // handler unsubscribes between them.
            var evt = this.CropRectChanged;
            if (evt != null)
            {
                evt(this, rect);
            }
        }

        /// <summary>
        /// On projection context changed.
        /// </summary>
        private void OnProjectionContextChanged()
        {
            var evt = this.GeometryChanged;
            if (evt != null)
            {
                evt(this);
            }
        }

        /// <summary>
        /// Raises the <see cref="GeometryChanged"/> event when the preview size changed.
        /// </summary>
        /// <param name="oldSize">The old size.</param>
        /// <param name="newSize">The new size.</param>
        private void RaiseImageSizeChanged(Drawing.Size oldSize, Drawing.Size newSize)
        {
            var evt = this.GeometryChanged;
            if (evt != null)
            {
                evt(this);
            }
        }
        #endregion

        #region nested types
        /// <summary>
        /// Part of the crop frame located under the pointer.
        /// </summary>
        public enum CropHandle
        {
            None = 0,
            Creating = 1,
            Line0 = 2,
            Line1 = 3,
            Line2 = 4,
            Line3 = 5,
            HandleTopLeft = 6,
            HandleTopRight = 7,
            HandleBottomRight = 8,
            HandleBottomLeft = 9,
            HandleTop = 10,
            HandleRight = 11,
            HandleBottom = 12,
            HandleLeft = 13,
            InsideRect = 14,
            OutsideRect = 15,
        }
        #endregion
    }
}
