/*
 * Interactive crop tool for an image preview: it turns mouse and key input into a crop rectangle
 * and draws that rectangle, its handles, an optional thirds grid and a size label on a GPU
 * surface. Rectangles are kept normalized to the image (0 to 1) and scaled by the zoom manager's
 * image size whenever they are hit-tested or drawn. MouseDown picks the handle under the pointer
 * or starts a new rectangle. MouseMove rebuilds drawRectangle from editingRectangle plus the drag
 * delta. MouseUp commits the result to the CropToolContext through EndEditing. Context events keep
 * both rectangle fields in step with changes made outside a drag.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility.Attributes;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Crop.Interfaces;
using Solvanex.Correction.Crop.Properties;
using PostSharp.Patterns.Contracts;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Settings = Solvanex.Correction.Crop.Properties.Settings;
using SystemInformation = System.Windows.Forms.SystemInformation;

namespace Solvanex.Correction.Crop.PreviewTools
{
    using System.Linq.Expressions;
    using PostSharp.Patterns.Model;

    /// <summary>
    /// Shared creation means one instance serves every context made by CreateContext, so the
    /// instance fields hold the state of whichever interaction is in progress.
    /// </summary>
    [ExportModuleType("CropPreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CropPreviewTool : PreviewTool
    {
        /// <summary>
        /// Screen-pixel gap between the crop rectangle's far corner and the size label.
        /// </summary>
        private const float CropSizeLabelMargin = 5;
        /// <summary>
        /// Screen-pixel distance the size label is kept from the display edges, and the extra slack
        /// used when deciding whether the label fits outside the crop.
        /// </summary>
        private const float CropSizeLabelBorderThreshold = 3;

        /// <summary>
        /// Built once in the static constructor and handed to the base constructor.
        /// </summary>
        private static readonly PreviewMode RequiredPreviewMode;
        /// <summary>
        /// Scaled copy of the crop cursor resource, returned wherever no resize or move cursor
        /// applies.
        /// </summary>
        private readonly Cursor cropCursor;
        /// <summary>
        /// Resolved on first use, inside PostRenderAreaInContext.
        /// </summary>
        private readonly Lazy<ICropOverlayHelper> cropOverlayHelperLazy;
        private readonly ICropRatioProvider cropRatioProvider;
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        private readonly ICustomizeContextService customizeContextService;
        private readonly IViewerFocusHandler viewerFocusHandler;
        /// <summary>
        /// WPF shapes that GetHandleTexture rasterizes into GPU textures; one is used for the plain
        /// handle and one for the handle under the pointer.
        /// </summary>
        private readonly Rectangle normalHandleIcon;
        private readonly Rectangle overHandleIcon;

        /// <summary>
        /// Part of the rectangle being dragged. It is Creating between a press outside the
        /// rectangle and the first move past the drag threshold, and None after EndEditing.
        /// </summary>
        private CropToolContext.CropHandle currentHandle;
        /// <summary>
        /// Handle under the pointer, updated by GetCursor and read by IsOverHandle to choose the
        /// highlighted sprite.
        /// </summary>
        private CropToolContext.CropHandle overHandle;
        /// <summary>
        /// Normalized rectangle that is rendered and updated live during a drag; Rect.Empty means
        /// nothing is drawn.
        /// </summary>
        private Rect drawRectangle;
        /// <summary>
        /// Baseline that each drag delta is applied to; outside a drag it equals drawRectangle.
        /// </summary>
        private Rect editingRectangle;
        /// <summary>
        /// Captured on the first render so that context event handlers, which receive no control,
        /// can still repaint.
        /// </summary>
        private GpuControl gpuControl;
        private Texture normalHandleTexture;
        private Texture overHandleTexture;
        /// <summary>
        /// Press and current pointer positions in image pixels; OnMouseMove uses their difference
        /// as the drag delta.
        /// </summary>
        private Point mouseDownPoint;
        private Point mouseMovePoint;
        /// <summary>
        /// True from the first MouseMove until MouseUp; while set, OnCropChanged and
        /// OnGeometryChanged do nothing so context events cannot overwrite a rectangle in mid-drag.
        /// </summary>
        private bool isDrawing;
        private BitmapImage icon;
        private PreviewToolCommandDescriptor commandDescriptor;

        /// <summary>
        /// Stores the dependencies and builds two 8×8 handle shapes; the hover one has a
        /// half-transparent white fill. The subscription to ShowCropGrid makes a change of that
        /// setting repaint the viewer.
        /// </summary>
        [ImportingConstructor]
        internal CropPreviewTool(
            [NotNull] Lazy<ICropOverlayHelper> cropOverlayHelperLazy,
            [NotNull] ICropRatioProvider cropRatioProvider,
            [NotNull] IPreviewToolViewModelFactory previewToolViewModelFactory,
            [NotNull] ICustomizeContextService customizeContextService,
            [NotNull] ICursorsHelper cursorsHelper,
            [NotNull] IViewerFocusHandler viewerFocusHandler) : base(RequiredPreviewMode)
        {
            this.cropOverlayHelperLazy = cropOverlayHelperLazy;
            this.cropRatioProvider = cropRatioProvider;
            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.customizeContextService = customizeContextService;
            this.viewerFocusHandler = viewerFocusHandler;
            normalHandleIcon = new Rectangle { Width = 8, Height = 8, Opacity = 1, Fill = Brushes.Transparent, StrokeThickness = 1, Stroke = Brushes.White };
            overHandleIcon = new Rectangle { Width = 8, Height = 8, Opacity = 1, Fill = new SolidColorBrush(Color.FromArgb(127, 255, 255, 255)), StrokeThickness = 1, Stroke = Brushes.White };
            cropCursor = cursorsHelper.CreateScaledCursor(Resources.cursorCrop);

            // Subscribe to properties changed
            Settings.Default.Subscribe(this.ShowCropGridChanged, s => s.ShowCropGrid);
        }

        #region IPreviewTool implementation

        /// <summary>
        /// Created on first access and cached in commandDescriptor.
        /// </summary>
        public override IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                return commandDescriptor ??
                       (commandDescriptor =
                           new PreviewToolCommandDescriptor(
                               BuildIcon(),
                               Resources.ToolCrop,
                               Resources.ToolCrop,
                               true,
                               0,
                               null));
            }
        }

        public override bool AffectsToolControlBar
        {
            get { return true; }
        }

        public override bool PostRenderBefore()
        {
            return true;
        }

        /// <summary>
        /// A new control bar is constructed on every call.
        /// </summary>
        public override FrameworkElement GetToolControlBar()
        {
            return new CropToolControlBar(customizeContextService, cropRatioProvider, previewToolViewModelFactory, this, viewerFocusHandler);
        }

        /// <summary>
        /// Seeds both rectangle fields from the context's crop. A rectangle that CropHelper.IsUnit
        /// accepts is treated as no crop, so nothing is drawn for it. Registering the context
        /// events here is what lets later external crop changes reach this tool.
        /// </summary>
        public override PreviewToolContext CreateContext(DisplayArea area)
        {
            var cropToolContext = new CropToolContext(area, cropRatioProvider);
            drawRectangle = cropToolContext.CropRect;
            drawRectangle = CropHelper.IsUnit(drawRectangle) ? Rect.Empty : drawRectangle;
            editingRectangle = drawRectangle;
            RegisterToolContextEvents(cropToolContext);
            return cropToolContext;
        }

        /// <summary>
        /// With no editing rectangle or an inactive crop, the crop cursor is returned at once.
        /// Otherwise the pointer is hit-tested against the rectangle in image pixels. The cursor
        /// follows the handle found and is swapped for its perpendicular counterpart when
        /// CropToolContext.IsImageRotated is true.
        /// </summary>
        public override Cursor GetCursor(GpuControl control, DisplayArea area, Point mousePoint, PreviewToolContext ctx)
        {
            var context = ctx as CropToolContext;
            if (context != null && (area != null))
            {
                if (editingRectangle == Rect.Empty || !context.CropActive)
                    return cropCursor;
                var isImageRotated = CropToolContext.IsImageRotated(area);
                // Makes the point relative to the display area before ScreenToImage converts it.
                mousePoint.X -= area.DisplayRect.X;
                mousePoint.Y -= area.DisplayRect.Y;
                var imageSize = area.ZoomManager.ImageSize;
                Point imagePoint = default(Point);
                area.ZoomManager.ScreenToImage(mousePoint, ref imagePoint);
                // The rectangle is scaled to image pixels because GetObjectOnPt compares it with a
                // point in image pixels. For example, a normalized X of 0.25 on a 4000-pixel-wide
                // image becomes 1000.
                Rect rect = new Rect(editingRectangle.X * imageSize.Width, editingRectangle.Y * imageSize.Height, editingRectangle.Width * imageSize.Width, editingRectangle.Height * imageSize.Height);
                CropToolContext.CropHandle oldOverHandle = overHandle;
                overHandle = context.GetObjectOnPt(area, rect, imagePoint);
                // A change of hovered handle raises a tracking notification and repaints, so the
                // highlighted sprite moves with the pointer.
                if (overHandle != oldOverHandle)
                {
                    Notify(true, ctx, control);
                    control.Invalidate();
                }

                switch (overHandle)
                {
                    case CropToolContext.CropHandle.HandleTopLeft:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeNWSE;
                        return Cursors.SizeNESW;
                    }

                    case CropToolContext.CropHandle.HandleTopRight:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeNESW;
                        return Cursors.SizeNWSE;
                    }

                    case CropToolContext.CropHandle.HandleBottomRight:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeNWSE;
                        return Cursors.SizeNESW;
                    }

                    case CropToolContext.CropHandle.HandleBottomLeft:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeNESW;
                        return Cursors.SizeNWSE;
                    }

                    // Dragging an edge line moves the whole rectangle, so edges get the same
                    // cursor as the inside.
                    case CropToolContext.CropHandle.Line0:
                    case CropToolContext.CropHandle.Line1:
                    case CropToolContext.CropHandle.Line2:
                    case CropToolContext.CropHandle.Line3:
                        return Cursors.SizeAll;

                    case CropToolContext.CropHandle.HandleTop:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeNS;
                        return Cursors.SizeWE;
                    }

                    case CropToolContext.CropHandle.HandleRight:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeWE;
                        return Cursors.SizeNS;
                    }

                    case CropToolContext.CropHandle.HandleBottom:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeNS;
                        return Cursors.SizeWE;
                    }

                    case CropToolContext.CropHandle.HandleLeft:
                    {
                        if (!isImageRotated)
                            return Cursors.SizeWE;
                        return Cursors.SizeNS;
                    }

                    case CropToolContext.CropHandle.InsideRect:
                        return Cursors.SizeAll;

                    case CropToolContext.CropHandle.OutsideRect:
                        return cropCursor;
                }
            }

            // Reached when the context is not a crop context, the area is null, or the handle has
            // no case above, such as None or Creating.
            return Cursors.No;
        }

        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
        {
            // A mode element counts as active only while this tool is active and the element is
            // marked corrected.
            return IsActive && modeDescription.IsCorrected;
        }

        public override bool IsModeCompatible(PreviewMode mode)
        {
            return false;
        }

        public override bool KeyDown(PreviewToolContext context, Key key, GpuControl control)
        {
            // Back and Delete clear the crop through RevertChanges; any other key, or a refused
            // revert, leaves the key unhandled.
            return ((key == Key.Back) || (key == Key.Delete)) && RevertChanges(context, control);
        }

        /// <summary>
        /// Only a left-button press on a crop context starts an interaction. The press point is
        /// stored in image pixels in mouseDownPoint and also converted to normalized coordinates;
        /// if that conversion fails the press is ignored.
        /// </summary>
        public override bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            CropToolContext cropToolContext = context as CropToolContext;
            if (cropToolContext == null || context.MouseButton != System.Windows.Forms.MouseButtons.Left)
                return false;
            Size size = area.ZoomManager.ImageSize;
            Point imagePoint = mousePoint - new Vector(area.DisplayRect.X, area.DisplayRect.Y);
            area.ZoomManager.ScreenToImage(imagePoint, ref mouseDownPoint);
            Point imagePointRelative = default(Point);
            if (!area.ZoomManager.ScreenToImageRelative(imagePoint, ref imagePointRelative))
                return false;
            // Handles are hit-tested only when a rectangle exists and the crop is active;
            // otherwise any press starts a new rectangle.
            if (!editingRectangle.IsEmpty && cropToolContext.CropActive)
            {
                Rect area1 = new Rect(editingRectangle.X * size.Width, editingRectangle.Y * size.Height, editingRectangle.Width * size.Width, editingRectangle.Height * size.Height);
                currentHandle = cropToolContext.GetObjectOnPt(area, area1, mouseDownPoint);
            }
            else
            {
                currentHandle = CropToolContext.CropHandle.OutsideRect;
            }

            // Only the lower bound is clamped here, so a press left of or above the image counts
            // as coordinate 0.
            mouseDownPoint.X = Math.Max(0, mouseDownPoint.X);
            mouseDownPoint.Y = Math.Max(0, mouseDownPoint.Y);
            // A press outside the rectangle starts a zero-size rectangle at the clamped normalized
            // point. For example, relative (1.2, −0.1) becomes (1, 0).
            if (currentHandle == CropToolContext.CropHandle.OutsideRect)
            {
                imagePointRelative.X = Math.Max(0, Math.Min(1, imagePointRelative.X));
                imagePointRelative.Y = Math.Max(0, Math.Min(1, imagePointRelative.Y));
                currentHandle = CropToolContext.CropHandle.Creating;
                editingRectangle = new Rect(imagePointRelative, imagePointRelative);
            }

            return true;
        }

        /// <summary>
        /// Coordinates come from ctx.AreaDown rather than area, so a drag that leaves the area it
        /// started in still measures against that area.
        /// </summary>
        public override bool MouseMove(Point mousePoint, DisplayArea area, PreviewToolContext ctx, GpuControl control)
        {
            if (ctx == null)
                return false;
            Point imagePoint = mousePoint - new Vector(ctx.AreaDown.DisplayRect.X, ctx.AreaDown.DisplayRect.Y);
            ctx.AreaDown.ZoomManager.ScreenToImage(imagePoint, ref mouseMovePoint);
            // A new rectangle ignores movement smaller than the system drag size on both axes.
            // Past that, the growing handle is set to the image corner that a clockwise rotation
            // of the given amount brings to the screen's bottom right.
            if (currentHandle == CropToolContext.CropHandle.Creating)
            {
                Vector vector = ctx.PtDown - imagePoint;
                if ((Math.Abs(vector.X) < SystemInformation.DragSize.Width) && (Math.Abs(vector.Y) < SystemInformation.DragSize.Height))
                    return true;

                switch (ctx.AreaDown.GetRotation())
                {
                    default:
                        currentHandle = CropToolContext.CropHandle.HandleBottomRight;
                        break;

                    case ImageRotation.Clockwise90:
                        currentHandle = CropToolContext.CropHandle.HandleTopRight;
                        break;

                    case ImageRotation.Clockwise180:
                        currentHandle = CropToolContext.CropHandle.HandleTopLeft;
                        break;

                    case ImageRotation.Clockwise270:
                        currentHandle = CropToolContext.CropHandle.HandleBottomLeft;
                        break;
                }
            }

            // Set before OnMouseMove, so any context events raised while the rectangle changes are
            // ignored by the handlers.
            isDrawing = true;
            // A repaint with a tracking notification happens only when OnMouseMove reports that
            // the rectangle was recomputed.
            if (OnMouseMove(ctx as CropToolContext))
            {
                Notify(true, ctx, control);
                control.Invalidate();
            }

            return true;
        }

        public override bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext ctx, GpuControl control)
        {
            CropToolContext cropToolContext = ctx as CropToolContext;
            if (cropToolContext != null && (area != null))
            {
                // EndEditing runs while isDrawing is still true, so a CropRectChanged raised by
                // committing the rectangle is ignored by OnCropChanged. The notification with
                // tracking false marks the end of the interaction.
                EndEditing(cropToolContext, area);
                Notify(false, ctx, control);
                control.Invalidate();
            }

            isDrawing = false;
            return true;
        }

        public override bool PostRenderAreaInContext(Color backColor, DisplayArea area, PreviewToolContext context, PelveNex.GPU.Connection gpuConnection, GpuControl control)
        {
            // The first control seen is kept for event handlers that need to repaint.
            if (gpuControl == null)
                gpuControl = control;
            CropToolContext cropToolContext = context as CropToolContext;
            // Nothing is drawn while the area blinks, or while the crop is inactive and no drag is
            // in progress; those cases still count as handled.
            if ((cropToolContext == null) || area.BlinkAsShot || !cropToolContext.CropActive && !isDrawing)
                return true;

            Transform2D transformFull = null;
            Vector2D imgTopLeft = new Vector2D();
            Vector2D imgBottomRight = new Vector2D();
            Vector2D cropTopLeft = new Vector2D();
            Vector2D cropBottomRight = new Vector2D();
            Rect2D clipRect2D;
            Vector2D[] points;
            Vector2D[] pointsTrans;
            // Fails, and the pass returns false, when drawRectangle is empty.
            if (!CollectDrawInfo(area, ref transformFull, ref imgTopLeft, ref imgBottomRight, ref cropTopLeft, ref cropBottomRight, out clipRect2D, out points, out pointsTrans))
                return false;
            cropOverlayHelperLazy.Value.TryDrawOverlay(area, gpuConnection, drawRectangle);
            // Thirds grid: lines at one and two thirds of the crop's on-screen span. For x from
            // 100 to 400, the step is 100 and vertical lines fall at 200 and 300. Each line is
            // drawn twice, in black and in white, with bit masks that are complements of each
            // other.
            if (Settings.Default.ShowCropGrid)
            {
                float horDeltaTrans = (cropBottomRight.x - cropTopLeft.x) / 3;
                float vertDeltaTrans = (cropBottomRight.y - cropTopLeft.y) / 3;
                for (int mx = 1; mx < 3; mx++)
                {
                    Vector2D positionHor1 = new Vector2D(cropTopLeft.x + horDeltaTrans * mx, cropTopLeft.y);
                    Vector2D positionHor2 = new Vector2D(cropTopLeft.x + horDeltaTrans * mx, cropBottomRight.y);
                    Vector2D positionVert1 = new Vector2D(cropTopLeft.x, cropTopLeft.y + vertDeltaTrans * mx);
                    Vector2D positionVert2 = new Vector2D(cropBottomRight.x, cropTopLeft.y + vertDeltaTrans * mx);
                    gpuConnection.DrawLineClipped(positionHor1, positionHor2, 1, Colors.Black, 0xF0F0F0F0u, 0.75f, clipRect2D);
                    gpuConnection.DrawLineClipped(positionVert1, positionVert2, 1, Colors.Black, 0xF0F0F0F0u, 0.75f, clipRect2D);
                    gpuConnection.DrawLineClipped(positionHor1, positionHor2, 1, Colors.White, 0x0F0F0F0Fu, 0.75f, clipRect2D);
                    gpuConnection.DrawLineClipped(positionVert1, positionVert2, 1, Colors.White, 0x0F0F0F0Fu, 0.75f, clipRect2D);
                }
            }

            Vector2D vector2D = new Vector2D();
            vector2D.x = vector2D.y = 0;
            // Each edge runs from corner i to corner i+1, wrapping 3 back to 0. Edges whose
            // endpoints coincide within 1E-4 are skipped. Each remaining edge gets a black and
            // white line and a mid-edge handle centred on its midpoint and rounded to whole
            // pixels; edge indices match those used by IsOverHandle.
            for (var i = 0; i < points.Length; ++i)
            {
                var next = (i + 1) % points.Length;
                if (MathHelper.IsDifferentThan(pointsTrans[i].x, pointsTrans[next].x, 1E-4f) || MathHelper.IsDifferentThan(pointsTrans[i].y, pointsTrans[next].y, 1E-4f))
                {
                    var normalTexture = GetHandleTexture(IsOverHandle(true, i));
                    gpuConnection.DrawLine(pointsTrans[i], pointsTrans[next], 1, Colors.Black, 0xF0F0F0F0u, 1.25f);
                    gpuConnection.DrawLine(pointsTrans[i], pointsTrans[next], 1, Colors.White, 0x0F0F0F0Fu, 1.25f);
                    vector2D.x = (float)Math.Round((pointsTrans[i].x + pointsTrans[next].x) / 2 - normalTexture.Width / 2);
                    vector2D.y = (float)Math.Round((pointsTrans[i].y + pointsTrans[next].y) / 2 - normalTexture.Height / 2);
                    gpuConnection.DrawSprite(normalTexture, new Transform2D(vector2D));
                }
            }

            // Corner handles are centred on the four transformed corners and clipped to the
            // display rectangle, unlike the mid-edge handles.
            for (var i = 0; i < 4; ++i)
            {
                var normalTexture = GetHandleTexture(IsOverHandle(false, i));
                vector2D.x = (float)Math.Round(pointsTrans[i].x - normalTexture.Width / 2);
                vector2D.y = (float)Math.Round(pointsTrans[i].y - normalTexture.Height / 2);
                gpuConnection.DrawSpriteClipped(normalTexture, new Transform2D(vector2D), clipRect2D);
            }

            // The label uses image-pixel sizes, with width and height swapped for a rotated image
            // so it matches the on-screen orientation.
            var imageRotation = CropToolContext.IsImageRotated(area);
            var width = (drawRectangle.Width * area.ZoomManager.ImageSize.Width);
            var height = (drawRectangle.Height * area.ZoomManager.ImageSize.Height);
            var cropSizeLabel = cropToolContext.GetCropSizeLabel(imageRotation ? height : width, imageRotation ? width : height);
            // tweak output pos to avoid viewer boundaries
            var cropSizeLabelWidth = (float)cropSizeLabel.Width;
            var cropSizeLabelHeight = (float)cropSizeLabel.Height;
            // Right and bottom limits are the nearer of the image's on-screen edge and the display
            // area's edge.
            var displayRectRight = Math.Min(imgBottomRight.x, (float)area.DisplayRect.BottomRight.X);
            var displayRectBottom = Math.Min(imgBottomRight.y, (float)area.DisplayRect.BottomRight.Y);

            var cropRectRight = pointsTrans.Select(p => p.x).Max();
            var cropRectBottom = pointsTrans.Select(p => p.y).Max();

            // The label goes right of and below the crop's far corner unless it would come within
            // the threshold of the limit; then it moves inside the crop. For example, with right
            // 780, label width 60 and limit 800: 780+60+5+3=848 > 800, so X = 780−5−60 = 715.
            var cropSizeLabelX = cropRectRight + cropSizeLabelWidth + CropSizeLabelMargin + CropSizeLabelBorderThreshold > displayRectRight ?
                cropRectRight - CropSizeLabelMargin - cropSizeLabelWidth : cropRectRight + CropSizeLabelMargin;
            var cropSizeLabelY = cropRectBottom + cropSizeLabelHeight + CropSizeLabelMargin + CropSizeLabelBorderThreshold > displayRectBottom ?
                cropRectBottom - CropSizeLabelMargin - cropSizeLabelHeight : cropRectBottom + CropSizeLabelMargin;

            // The label is then clamped between the threshold and the limit minus its size. The
            // upper clamp is applied last, so it wins when the space is narrower than the label.
            // In the example, 715 stays below 800−60−3=737.
            var cropSizeLabelFinalX = (float)Math.Max(cropSizeLabelX, CropSizeLabelBorderThreshold);
            cropSizeLabelY = (float)Math.Max(cropSizeLabelY, CropSizeLabelBorderThreshold);

            var cropSizeLabelFinalXWithThreshold = (float)Math.Min(cropSizeLabelFinalX, displayRectRight - cropSizeLabelWidth - CropSizeLabelBorderThreshold);
            cropSizeLabelY = (float)Math.Min(cropSizeLabelY, displayRectBottom - cropSizeLabelHeight - CropSizeLabelBorderThreshold);

            var cropSizeLabelPositionX = (float)Math.Round(cropSizeLabelFinalXWithThreshold);
            var cropSizeLabelPositionY = (float)Math.Round(cropSizeLabelY);

            var cropSizeLabelTransform = new Transform2D(new Vector2D(cropSizeLabelPositionX, cropSizeLabelPositionY));
            gpuConnection.DrawSpriteClipped(cropSizeLabel, cropSizeLabelTransform, clipRect2D);
            return true;
        }

        /// <summary>
        /// Refused for auto crop. Otherwise the context's crop and both rectangle fields are
        /// cleared, and the viewer is notified and repainted.
        /// </summary>
        public override bool RevertChanges(PreviewToolContext context, GpuControl control)
        {
            CropToolContext cropToolContext = context as CropToolContext;
            if (cropToolContext == null || cropToolContext.AutoCrop)
                return false;
            cropToolContext.CropRect = Rect.Empty;
            editingRectangle = Rect.Empty;
            drawRectangle = cropToolContext.CropRect;
            Notify(true, context, control);
            control.Invalidate();
            return true;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns false, with the out values null, when drawRectangle is empty. It produces the
        /// crop corners in image pixels in the order top-left, top-right, bottom-right,
        /// bottom-left. It also gives their screen positions offset by the display origin, and
        /// whole-pixel bounds of the crop and of the image on screen.
        /// </summary>
        protected bool CollectDrawInfo(DisplayArea area, ref Transform2D transformFull, ref Vector2D imgTopLeft, ref Vector2D imgBottomRight, ref Vector2D cropTopLeft, ref Vector2D cropBottomRight, out Rect2D clipRect2D, out Vector2D[] points, out Vector2D[] pointsTrans)
        {
            clipRect2D = null;
            points = null;
            pointsTrans = null;
            if (drawRectangle.IsEmpty)
                return false;
            var size = area.ZoomManager.ImageSize;
            Rect rect = new Rect(drawRectangle.X * size.Width, drawRectangle.Y * size.Height, drawRectangle.Width * size.Width, drawRectangle.Height * size.Height);
            points = new[] { new Vector2D(rect.TopLeft), new Vector2D(rect.TopRight), new Vector2D(rect.BottomRight), new Vector2D(rect.BottomLeft) };
            pointsTrans = new Vector2D[points.Length];
            transformFull = area.ZoomManager.ImageToScreenTransform();
            transformFull.Translation = transformFull.Translation.SnapToInt();
            Rect displayRect = area.DisplayRect;
            clipRect2D = new Rect2D((float)displayRect.X, (float)displayRect.Y, (float)displayRect.Width, (float)displayRect.Height);
            for (var i = 0; i < points.Length; ++i)
            {
                var point = new Vector2D();
                area.ZoomManager.ImageToScreen(points[i], ref point);
                pointsTrans[i] = new Vector2D(point.x + clipRect2D.Position.x, point.y + clipRect2D.Position.y);
            }

            // Min and max of the diagonal corners 0 and 2 give correct bounds whatever the
            // rotation does to corner order. Ceiling and floor pull the bounds inward to whole
            // pixels, so x 10.3 and 200.7 become 11 and 200.
            cropTopLeft.x = (float)Math.Ceiling(Math.Min(pointsTrans[0].x, pointsTrans[2].x));
            cropTopLeft.y = (float)Math.Ceiling(Math.Min(pointsTrans[0].y, pointsTrans[2].y));
            cropBottomRight.x = (float)Math.Floor(Math.Max(pointsTrans[0].x, pointsTrans[2].x));
            cropBottomRight.y = (float)Math.Floor(Math.Max(pointsTrans[0].y, pointsTrans[2].y));
            var imgTopLeftScaled = new Vector2D();
            area.ZoomManager.ImageToScreen(new Vector2D(0, 0), ref imgTopLeftScaled);
            imgTopLeftScaled = new Vector2D(imgTopLeftScaled.x + clipRect2D.Position.x, imgTopLeftScaled.y + clipRect2D.Position.y);
            var imgBottomRightScaled = new Vector2D();
            area.ZoomManager.ImageToScreen(new Vector2D((float)size.Width, (float)size.Height), ref imgBottomRightScaled);
            imgBottomRightScaled = new Vector2D(imgBottomRightScaled.x + clipRect2D.Position.x, imgBottomRightScaled.y + clipRect2D.Position.y);
            // The image's on-screen bounds come from transforming pixel (0,0) and the image size,
            // then rounding inward the same way.
            imgTopLeft.x = (float)Math.Ceiling(Math.Min(imgTopLeftScaled.x, imgBottomRightScaled.x));
            imgTopLeft.y = (float)Math.Ceiling(Math.Min(imgTopLeftScaled.y, imgBottomRightScaled.y));
            imgBottomRight.x = (float)Math.Floor(Math.Max(imgTopLeftScaled.x, imgBottomRightScaled.x));
            imgBottomRight.y = (float)Math.Floor(Math.Max(imgTopLeftScaled.y, imgBottomRightScaled.y));
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps overHandle to the sprite indices used while drawing. Corners 0 to 3 are top-left,
        /// top-right, bottom-right and bottom-left. Mid-edge indices 0 to 3 are top, right, bottom
        /// and left, matching edges from point i to i+1.
        /// </summary>
        private bool IsOverHandle(bool isMiddle, int index)
        {
            switch (overHandle)
            {
                case CropToolContext.CropHandle.HandleTopLeft:
                    return !isMiddle && index == 0;

                case CropToolContext.CropHandle.HandleTopRight:
                    return !isMiddle && index == 1;

                case CropToolContext.CropHandle.HandleBottomRight:
                    return !isMiddle && index == 2;

                case CropToolContext.CropHandle.HandleBottomLeft:
                    return !isMiddle && index == 3;

                case CropToolContext.CropHandle.HandleTop:
                    return isMiddle && index == 0;

                case CropToolContext.CropHandle.HandleRight:
                    return isMiddle && index == 1;

                case CropToolContext.CropHandle.HandleBottom:
                    return isMiddle && index == 2;

                case CropToolContext.CropHandle.HandleLeft:
                    return isMiddle && index == 3;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Keeps one texture per handle state. The field is passed by reference to
        /// TextureHelper.CreateTextureIfRequired together with a factory that rasterizes the
        /// matching shape at its size.
        /// </summary>
        private Texture GetHandleTexture(bool isOver)
        {
            var icon = isOver ? overHandleIcon : normalHandleIcon;
            if (isOver)
            {
                TextureHelper.CreateTextureIfRequired(ref overHandleTexture, () => overHandleTexture = new Texture((int)icon.Width, (int)icon.Height, icon));
                return overHandleTexture;
            }

            TextureHelper.CreateTextureIfRequired(ref normalHandleTexture, () => normalHandleTexture = new Texture((int)icon.Width, (int)icon.Height, icon));
            return normalHandleTexture;
        }

        /// <summary>
        /// External crop changes are ignored during a drag. Otherwise both rectangles take the new
        /// value, and the repaint is dispatched asynchronously at render priority, but only after a
        /// first render has captured gpuControl.
        /// </summary>
        private void OnCropChanged(CropToolContext context, Rect rect)
        {
            if (isDrawing)
                return;
            drawRectangle = rect;
            editingRectangle = rect;
            if (gpuControl != null)
            {
                DispatcherHelper.Instance.DispatchAsync(() =>
                {
                    Notify(true, context, gpuControl);
                    gpuControl.Invalidate();
                }, DispatcherPriority.Render, false);
            }
        }

        /// <summary>
        /// Reacts only for an active tool with an active, manual crop that belongs to the image
        /// currently being customized. The rectangle is rebuilt with a zero delta through the
        /// bottom-right handle, so CropHelper.BuildRect refits it to the current ratio and image
        /// size. EndEditing then commits it.
        /// </summary>
        private void OnGeometryChanged(CropToolContext context)
        {
            if (isDrawing)
                return;
            if (!IsActive)
                return;
            if (!context.CropActive)
                return;
            if (context.AutoCrop)
                return;
            // Ignore events not linked to the current image
            if (customizeContextService.Context.Controller.Source.AssociatedItem != context.Controller.Source.AssociatedItem)
                return;
            UpdateDrawRectangle(context, default(Vector), CropToolContext.CropHandle.HandleBottomRight);
            EndEditing(context, context.AreaDown);
        }

        private void ShowCropGridChanged(object sender, PropertyChangedEventArgs e)
        {
            // Does nothing before the first render has captured a control.
            gpuControl?.Invalidate();
        }

        /// <summary>
        /// Raises the tool's routed event on the control's host; tracking is true during an
        /// interaction and false when it ends.
        /// </summary>
        private void Notify(bool tracking, PreviewToolContext context, GpuControl control)
        {
            var e = new PreviewToolRoutedEventArgs(context, tracking, this, PreviewToolRoutedEvent);
            control.Host.RaiseEvent(e);
        }

        /// <summary>
        /// Returns false when the context is missing or the pointer has not moved from the press
        /// point within 1E-4 image pixels, so no repaint follows. Modifier keys are read on every
        /// move, so pressing Ctrl or Shift mid-drag takes effect at once.
        /// </summary>
        private bool OnMouseMove(CropToolContext context)
        {
            if (context == null)
                return false;
            Vector delta = mouseMovePoint - mouseDownPoint;
            if (MathHelper.IsEqualTo(delta.X, 0.0, 1E-4) && MathHelper.IsEqualTo(delta.Y, 0.0, 1E-4))
                return false;
            Size imageSize = context.AreaDown.ZoomManager.ImageSize;
            // Aspect ratio in pixels, not normalized units. A 0.5 × 0.25 rectangle on a 4000×3000
            // image gives (2 × 4000) / 3000 ≈ 2.67.
            var currentRatio = (float)(((drawRectangle.Width / drawRectangle.Height) * imageSize.Width) / imageSize.Height);
            context.ToggleUnconstraint(Keyboard.Modifiers.HasFlag(ModifierKeys.Control));
            context.ToggleKeepAspectRatio(Keyboard.Modifiers.HasFlag(ModifierKeys.Shift), currentRatio);
            UpdateDrawRectangle(context, delta, currentHandle);
            return true;
        }

        /// <summary>
        /// Ends the drag. A non-empty rectangle that CropHelper does not consider too small becomes
        /// the context's crop and switches it to an active, manual crop.
        /// </summary>
        private void EndEditing(CropToolContext cropToolContext, DisplayArea area)
        {
            currentHandle = CropToolContext.CropHandle.None;
            var size = area.ZoomManager.ImageSize;
            bool isTooSmall = CropHelper.IsTooSmall(drawRectangle, size.Width, size.Height);
            if (!drawRectangle.IsEmpty && !isTooSmall)
            {
                cropToolContext.AutoCrop = false;
                cropToolContext.CropActive = true;
                editingRectangle = drawRectangle;
                cropToolContext.CropRect = editingRectangle;
            }
            else
            {
                // A rectangle that is too small reverts to the context's existing crop; an empty
                // one clears the drawing.
                drawRectangle = isTooSmall ? cropToolContext.CropRect : Rect.Empty;
                editingRectangle = drawRectangle;
            }

            // Clears the Ctrl and Shift constraints that OnMouseMove toggled during the drag.
            cropToolContext.ResetConstraint();
        }

        /// <summary>
        /// Builds drawRectangle from editingRectangle, so each move applies the total delta since
        /// the press instead of adding up steps.
        /// </summary>
        private void UpdateDrawRectangle(CropToolContext context, Vector delta, CropToolContext.CropHandle cropHandle)
        {
            var size = context.AreaDown.ZoomManager.ImageSize;
            float ratio = context.GetRatio();
            if (!editingRectangle.IsEmpty)
            {
                var currentRatio = editingRectangle.Width / editingRectangle.Height * size.Width / size.Height;
                // Inverts the target ratio when its orientation disagrees with the rectangle's, so
                // the constraint follows the rectangle. A ratio of 1.5 on a portrait rectangle
                // becomes about 0.667; an exactly square rectangle keeps the ratio as it is.
                if ((currentRatio < 1.0 && ratio >= 1.0f) || (currentRatio > 1.0 && ratio <= 1.0f))
                    ratio = 1.0f / ratio;
            }

            // Converts the delta from image pixels to normalized units: 40 pixels on a 4000-pixel
            // width becomes 0.01.
            delta.X /= size.Width;
            delta.Y /= size.Height;
            var rect = CropHelper.BuildRect(editingRectangle, ratio, size.Width, size.Height, delta, cropHandle);
            drawRectangle = rect;
        }

        /// <summary>
        /// The icon is loaded from the assembly's resources on first use and cached.
        /// </summary>
        private ImageSource BuildIcon()
        {
            if (icon == null)
            {
                icon = new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Crop;Component/Resources/crop_mode_up.png"));
            }

            return icon;
        }

        /// <summary>
        /// Handlers are attached to every context this tool creates.
        /// </summary>
        private void RegisterToolContextEvents(CropToolContext context)
        {
            context.CropRectChanged += OnCropChanged;
            context.GeometryChanged += OnGeometryChanged;
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Builds the preview mode required by the base constructor from a descriptor with a single
        /// entry.
        /// </summary>
        static CropPreviewTool()
        {
            var modeDescriptor = new ModeDescriptor();
            modeDescriptor.Add(2, false);
            RequiredPreviewMode = new PreviewMode(modeDescriptor);
        }

        #endregion
    }
}
