/*
 * Lets the user drag a loupe rectangle over the corrected image and draws its frame. Mouse down
 * and move convert the pointer to image-relative coordinates. The loupe controller clamps that
 * point to a valid rectangle, whose middle becomes the new center. A routed event is then raised
 * and the control is redrawn. After each render, a black outer frame and a white inner frame are
 * drawn around the loupe. Over the loupe the cursor becomes a hand; elsewhere a custom ghost
 * cursor shows a dashed loupe-sized box beside the arrow. The GPU control is only captured during
 * rendering, so notifications and redraws do nothing before the first render.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.UI;

using PelveNex.DataBinding.Extensions;
using PelveNex.UI;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.Viewing.Tools;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;

using Solvanex.UI.Helpers;
using Solvanex.Correction.Noise.Properties;

using PostSharp.Patterns.Contracts;

using Brushes = System.Drawing.Brushes;
using Color = System.Windows.Media.Color;
using Pen = System.Drawing.Pen;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Solvanex.Correction.Noise.PreviewTool
{
    /// <summary>
    /// The export name matches the contract name that the noise plugin imports for its preview
    /// tool.
    /// </summary>
    [ExportModuleType("NoisePreviewTool", typeof(PelveNex.UI.Interfaces.IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NoisePreviewTool : PelveNex.UI.UI.Viewing.Tools.PreviewTool
    {
        #region Constructors
        [ImportingConstructor]
        internal NoisePreviewTool(
            [NotNull]ICustomizeContextService customizeContextService,
            [NotNull] ILoupeCenterController loupeCenterController,
            [NotNull] ICursorsHelper cursorsHelper,
            [NotNull] ICursors cursors)
            : base(null)
        {
            this.loupeCenterController = loupeCenterController;
            this.cursorsHelper = cursorsHelper;
            this.cursors = cursors;

            this.loupeCenterController.LoupeCenterChanged += OnLoupeCenterChanged;
            customizeContextService.CustomizeContextChanged += OnCustomizeContextChanged;

            // The descriptor's factory reads icon.Value only when it first runs. So icon can be
            // assigned on the next line, and the icon image loads when the descriptor is first
            // requested.
            this.commandDescriptor = new Lazy<PreviewToolCommandDescriptor>(() => new PreviewToolCommandDescriptor(this.icon.Value, Resources.ToolName, Resources.ToolName, false, -1, null));
            this.icon = new Lazy<BitmapImage>(CreateIcon);
            this.sprite = new Lazy<Texture>(CreateSprite);
        }
        #endregion

        #region Properties

        public override PelveNex.UI.Interfaces.IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                return commandDescriptor.Value;
            }
        }

        public override bool AffectsToolControlBar
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods

        public override FrameworkElement GetToolControlBar()
        {
            return null;
        }

        /// <summary>
        /// The area is live only while the tool is active and the mode element shows the corrected
        /// image.
        /// </summary>
        public override bool IsAreaActiveForModeElement(PelveNex.UI.UI.Viewing.Modes.ModeDescriptorElement modeDescription)
        {
            return IsActive && modeDescription.IsCorrected;
        }

        public override PreviewToolContext CreateContext(DisplayArea area)
        {
            return new NoiseToolContext(area);
        }

        /// <summary>
        /// The base call runs first; only a left-button press is then reported as handled.
        /// </summary>
        public override bool DownContext(
            PreviewToolContext context,
            Point point,
            DisplayArea area,
            System.Windows.Forms.MouseButtons button)
        {
            base.DownContext(context, point, area, button);
            return button == System.Windows.Forms.MouseButtons.Left;
        }

        /// <summary>
        /// A null area means the press is not handled. Otherwise the center moves and a tracking
        /// event is raised.
        /// </summary>
        public override bool MouseDown(
            Point mousePoint,
            DisplayArea area,
            PreviewToolContext context,
            GpuControl control)
        {
            if (area != null)
            {
                UpdateCenter(context, mousePoint, area);
                Notify(context, true);
                return true;
            }
            return false;
        }

        public override bool MouseMove(
            Point mousePoint,
            DisplayArea area,
            PreviewToolContext context,
            GpuControl control)
        {
            if (area != null)
            {
                UpdateCenter(context, mousePoint, area);
                Notify(context, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This runs regardless of area and always sends a non-tracking notification, which ends
        /// the drag.
        /// </summary>
        public override bool MouseUp(
            Point mousePoint,
            DisplayArea area,
            PreviewToolContext context,
            GpuControl control)
        {
            Notify(context, false);
            return true;
        }

        /// <summary>
        /// There are three outcomes: a hand over the loupe, the default arrow outside the image,
        /// and otherwise a freshly built ghost cursor.
        /// </summary>
        public override System.Windows.Forms.Cursor GetCursor(
            GpuControl control,
            DisplayArea area,
            Point mousePoint,
            PreviewToolContext context)
        {
            if (IsOverCenter(area, mousePoint))
            {
                return cursors.HandCursor;
            }

            Point
                imagePoint = new Point();
            // Point is a struct, so Offset changes only this local copy, turning it into
            // coordinates relative to the display area.
            mousePoint.Offset(-area.DisplayRect.Left, -area.DisplayRect.Top);
            area.ZoomManager.ScreenToImageRelative(mousePoint, ref imagePoint);

            // DefaultArea is the unit square, so any image-relative point outside 0 to 1 lies off
            // the image.
            if (!(DefaultArea.Contains(imagePoint)))
            {
                return System.Windows.Forms.Cursors.Default;
            }

            // The loupe size is scaled by zoom and screen scale to get its on-screen pixel size.
            // For example, if that gives 60x40 and the default cursor is 32x32, the ghost is
            // max(60,64) by max(40,64), or 64x64. The offset is then (32,32), the sprite rectangle
            // is (2,12,60,40), and the cursor rectangle is (32,32,32,32).
            Point
                size = (Point)loupeCenterController.Size.Scale(area.ZoomManager.Zoom * ScreenHelper.Instance.ScaleFactor);

            Size
                spriteSize = new Size((Int32)size.X, (Int32)size.Y),
                defaultCursorSize = System.Windows.Forms.Cursors.Default.Size,
                ghostSize = new Size(
                    Math.Max(spriteSize.Width, defaultCursorSize.Width * 2),
                    Math.Max(spriteSize.Height, defaultCursorSize.Height * 2));

            Size
                offset = new Size(ghostSize.Width / 2, ghostSize.Height / 2);

            // The previous ghost cursor is destroyed before a new one is made, so at most one is
            // held.
            if (ghost != null)
            {
                cursorsHelper.DestroyCursor(ghost);
                ghost = null;
            }
            // The pointer sits at offset inside the bitmap. So rect is the display area in bitmap
            // coordinates, with its origin at offset minus the mouse position.
            Rectangle
                spriteRect = new Rectangle(offset.Width - spriteSize.Width / 2, offset.Height - spriteSize.Height / 2, spriteSize.Width, spriteSize.Height),
                defaultCursorRect = new Rectangle(offset.Width, offset.Height, defaultCursorSize.Width, defaultCursorSize.Height),
                rect = new Rectangle((Int32)(-mousePoint.X + offset.Width), (Int32)(-mousePoint.Y + offset.Height), (Int32)area.DisplayRect.Size.Width, (Int32)area.DisplayRect.Size.Height);

            // When the whole display area fits inside the sprite box, no ghost is built and the
            // default arrow is used.
            if (spriteRect.Contains(rect))
            {
                return System.Windows.Forms.Cursors.Default;
            }

            // One extra pixel is added because DrawRectangle paints the right and bottom edges at
            // x+width and y+height.
            using (Bitmap image = new Bitmap(ghostSize.Width + 1, ghostSize.Height + 1))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    // The clip is grown by one pixel so the frame edges are not cut off. It also
                    // includes the arrow and is limited to the display area. The rectangles are
                    // then shrunk back before drawing.
                    spriteRect.Inflate(1, 1);
                    defaultCursorRect.Inflate(1, 1);
                    Region region = new Region(spriteRect);
                    region.Union(defaultCursorRect);
                    region.Intersect(rect);
                    graphics.Clip = region;

                    spriteRect.Inflate(-1, -1);
                    defaultCursorRect.Inflate(-1, -1);

                    // A solid white line under a black line dashed 3-on, 3-off gives an
                    // alternating frame that shows on any background.
                    graphics.DrawRectangle(GhostFrameBackgroundPen, spriteRect);
                    graphics.DrawRectangle(GhostFrameForegroundPen, spriteRect);
                    System.Windows.Forms.Cursors.Default.Draw(graphics, defaultCursorRect);
                }
                ghost = cursorsHelper.CreateCursor(image);
            }

            return ghost;
        }

        /// <summary>
        /// Returns true, without drawing, when the context is null or the base call reports true.
        /// Otherwise it draws both frames and returns false.
        /// </summary>
        public override bool PostRenderAreaInContext(
            Color backColor,
            DisplayArea area,
            PreviewToolContext context,
            PelveNex.GPU.Connection gpuConnection,
            GpuControl control)
        {
            if (context != null
                && !base.PostRenderAreaInContext(backColor, area, context, gpuConnection, control))
            {
                // The first control seen here is kept for Notify and OnLoupeCenterChanged.
                if (gpuControl == null)
                {
                    gpuControl = control;
                }
                // A Lazy caches its first value, so an invalid texture is rebuilt only by
                // replacing the Lazy itself.
                if (!sprite.Value.IsValid)
                {
                    sprite = new Lazy<Texture>(CreateSprite);
                }

                System.Windows.Size imageSize;

                // Frames are drawn only when the area reports a reference image size.
                if (area.GetReferenceImageSize(out imageSize))
                {
                    Rect clip = area.DisplayRect;
                    Rect2D clipRect = new Rect2D((float)clip.X, (float)clip.Y, (float)clip.Width, (float)clip.Height);
                    // The stored center is clamped to a valid relative rectangle, mapped to
                    // display-area pixels, and then shifted by the display origin in
                    // GetScreenRect.
                    Rect rectangle = loupeCenterController.GetValidRelativeRectangle(loupeCenterController.Center, area.ZoomManager.ImageSize, area.ZoomManager.Orientation);
                    Rect screenRect = RelativeRectToScreenRect(area, rectangle);

                    Rect2D rect = GetScreenRect(area, screenRect);
                    gpuConnection.DrawFrameClipped(rect, 1f, FrameOuterColor, new Transform2D(), clipRect);

                    // Shrinking by one pixel puts the white frame just inside the black one.
                    screenRect.Inflate(-1, -1);

                    rect = GetScreenRect(area, screenRect);

                    gpuConnection.DrawFrameClipped(rect, 1f, FrameInnerColor, new Transform2D(), clipRect);
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets the loupe through its controller and sends a non-tracking notification so
        /// listeners and the display refresh.
        /// </summary>
        public override bool RevertChanges(PreviewToolContext context, GpuControl control)
        {
            loupeCenterController.Reset();
            Notify(context, false);
            return true;
        }

        /// <summary>
        /// The mouse is converted through the area where the press began (AreaDown), but clamped
        /// using the current area's image size and orientation. The center is the middle of the
        /// clamped rectangle, so if the controller shifts the rectangle to fit, the center moves
        /// with it.
        /// </summary>
        private void UpdateCenter(
            PreviewToolContext toolContext,
            Point mousePosition,
            DisplayArea area)
        {
            Point imagePosition = new Point();
            mousePosition.Offset(-toolContext.AreaDown.DisplayRect.Left, -toolContext.AreaDown.DisplayRect.Top);
            toolContext.AreaDown.ZoomManager.ScreenToImageRelative(mousePosition, ref imagePosition);
            Rect rectangle = loupeCenterController.GetValidRelativeRectangle(imagePosition, area.ZoomManager.ImageSize, area.ZoomManager.Orientation);
            loupeCenterController.Center = new Point(rectangle.Left + rectangle.Width / 2, rectangle.Top + rectangle.Height / 2);
        }

        /// <summary>
        /// Does nothing until a control has been captured. Otherwise it raises the preview tool
        /// routed event with the tracking flag on the host, then invalidates the control to redraw.
        /// </summary>
        private void Notify(
            PreviewToolContext toolContext,
            bool tracking)
        {
            if (gpuControl != null)
            {
                PreviewToolRoutedEventArgs e = new PreviewToolRoutedEventArgs(toolContext, tracking, this, PreviewToolRoutedEvent);
                gpuControl.Host.RaiseEvent(e);
                gpuControl.Invalidate();
            }
        }

        /// <summary>
        /// Tests whether the pointer lies inside the whole loupe rectangle, comparing in
        /// image-relative coordinates. It returns false when the area has no reference image size.
        /// </summary>
        private bool IsOverCenter(
            DisplayArea area,
            Point mousePoint)
        {
            System.Windows.Size imageSize;

            if (area.GetReferenceImageSize(out imageSize))
            {
                Rect screenRect = loupeCenterController.GetValidRelativeRectangle(loupeCenterController.Center, area.ZoomManager.ImageSize, area.ZoomManager.Orientation);
                mousePoint.Offset(-area.DisplayRect.Left, -area.DisplayRect.Top);
                // The same local point is used as both input and output of the conversion.
                area.ZoomManager.ScreenToImageRelative(mousePoint, ref mousePoint);
                return screenRect.Contains(mousePoint);
            }

            return false;
        }

        private BitmapImage CreateIcon()
        {
            return new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.Noise;Component/Resources/toolicon.png"));
        }

        /// <summary>
        /// Besides creating the texture, it sets spriteSquareSize to the square of half the larger
        /// side. For example, a 32x24 image gives 16 squared, which is 256.
        /// </summary>
        private Texture CreateSprite()
        {
            BitmapImage image = new BitmapImage(new Uri("pack://application:,,,/Dop.Correction.Noise;Component/Resources/toolsprite.png"));
            Texture texture = new Texture(image.PixelWidth, image.PixelHeight, image);
            spriteSquareSize = Math.Max(image.PixelWidth / 2f, image.PixelHeight / 2f);
            spriteSquareSize *= spriteSquareSize;
            return texture;
        }

        /// <summary>
        /// Maps the top-left and bottom-right corners through the zoom manager. Rect(Point, Point)
        /// keeps a positive size whatever order the corners come in.
        /// </summary>
        private Rect RelativeRectToScreenRect(
            DisplayArea area,
            Rect rect)
        {
            Point
                p1 = new Point(),
                p2 = new Point();

            area.ZoomManager.ImageRelativeToScreen(rect.TopLeft, ref p1);
            area.ZoomManager.ImageRelativeToScreen(rect.BottomRight, ref p2);

            return new Rect(p1, p2);
        }

        /// <summary>
        /// For 90 or 270 degree rotation the bottom-left and top-right corners are used. For
        /// example, rect (10,20,30,40) with display origin (5,5) gives p1 (15,65) and p2 (45,25),
        /// so Rect2D is (15,65,30,-40). Each value is rounded up.
        /// </summary>
        private Rect2D GetScreenRect(
            DisplayArea area,
            Rect rect)
        {
            Point p1, p2;
            switch (displayRotation)
            {
                case ImageRotation.Clockwise90:
                case ImageRotation.Clockwise270:
                    p1 = rect.BottomLeft;
                    p2 = rect.TopRight;
                    break;
                default:
                    p1 = rect.TopLeft;
                    p2 = rect.BottomRight;
                    break;
            }

            p1.Offset((float)area.DisplayRect.Left, (float)area.DisplayRect.Top);
            p2.Offset((float)area.DisplayRect.Left, (float)area.DisplayRect.Top);

            return new Rect2D((float)Math.Ceiling(p1.X), (float)Math.Ceiling(p1.Y), (float)Math.Ceiling(p2.X - p1.X), (float)Math.Ceiling(p2.Y - p1.Y));
        }

        /// <summary>
        /// Redraws only once a control has been captured during rendering.
        /// </summary>
        void OnLoupeCenterChanged(Point newCenter)
        {
            if (gpuControl != null)
            {
                gpuControl.Invalidate();
            }
        }

        /// <summary>
        /// Moves the property-change subscription from the old item to the new one. A missing
        /// context or controller deactivates the tool, while a valid context leaves IsActive
        /// unchanged.
        /// </summary>
        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            if (oldContext != null && oldContext.Source.AssociatedItem != null)
            {
                oldContext.Source.AssociatedItem.PropertyChanged -= OnDopItemPropertyChanged;
            }

            if (newContext == null || newContext.Controller == null)
            {
                IsActive = false;
            }
            else
            {
                if (newContext.Source.AssociatedItem != null)
                {
                    newContext.Source.AssociatedItem.PropertyChanged += OnDopItemPropertyChanged;
                    UpdateDisplayRotation(newContext.Source.AssociatedItem);
                }
            }
        }

        private void OnDopItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The Rotation name is taken from an expression, so only Rotation changes recompute
            // the display rotation.
            if (e.PropertyName == PropertyChangedExtension.GetPropertyNameFromExpression((Expression<Func<IDopItem,object>>)(d=>d.Rotation)))
            {
                UpdateDisplayRotation((IDopItem)sender);
            }
        }

        private void UpdateDisplayRotation(IDopItem item)
        {
            displayRotation = RotationHelper.Instance.ComputeItemRotation(item);
        }
        #endregion

        #region Fields

        /// <summary>
        /// The unit square covers the whole image in image-relative coordinates.
        /// </summary>
        private static readonly System.Windows.Rect DefaultArea = new System.Windows.Rect(0, 0, 1, 1);
        static readonly System.Windows.Media.Color
            FrameOuterColor = System.Windows.Media.Color.FromArgb(255, 0, 0, 0),
            FrameInnerColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
        static readonly Pen
            GhostFrameBackgroundPen = new Pen(Brushes.White, 1),
            GhostFrameForegroundPen = new Pen(Brushes.Black, 1) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash, DashPattern = new Single[] { 3, 3 } };

        private readonly Lazy<PreviewToolCommandDescriptor> commandDescriptor;

        private readonly Lazy<BitmapImage> icon;
        /// <summary>
        /// Not readonly, because rendering replaces it when the texture becomes invalid.
        /// </summary>
        private Lazy<Texture> sprite;

        private readonly ILoupeCenterController loupeCenterController;
        private readonly ICursorsHelper cursorsHelper;
        private readonly ICursors cursors;

        private GpuControl gpuControl;

        private double spriteSquareSize;

        /// <summary>
        /// Holds the most recently built ghost cursor until the next GetCursor call destroys it.
        /// </summary>
        private System.Windows.Forms.Cursor ghost;

        /// <summary>
        /// Stays at the enum's default value until an item is attached or its rotation changes.
        /// </summary>
        private ImageRotation displayRotation;


        #endregion
    }
}
