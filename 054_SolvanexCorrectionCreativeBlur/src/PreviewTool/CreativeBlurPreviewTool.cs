/*
 * Provides the on-image tool for dragging the blur centre, which is drawn as a sprite over the
 * preview. CreateContext builds a CreativeBlurToolContext and keeps it in toolContext, and every
 * mouse handler works on that field. MouseDown decides whether the drag may move the centre.
 * MouseDown and MouseMove convert the pointer to relative image coordinates, clamp them and store
 * them as the context's Center. Notify then raises a routed event with a tracking flag, and
 * HandleRoutedEvent passes it to the context to write the setting. MouseUp sends tracking false to
 * finish the gesture. PostRenderAreaInContext draws the sprite at the centre, and the GpuControl
 * it captures there is what Notify needs.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solvanex.Correction.CreativeBlur.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility.Attributes;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;
using PostSharp.Patterns.Contracts;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Image = System.Windows.Controls.Image;

namespace Solvanex.Correction.CreativeBlur.PreviewTool
{
    [ExportModuleType("CreativeBlurPreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CreativeBlurPreviewTool : PelveNex.UI.UI.Viewing.Tools.PreviewTool
    {
        #region Constructor & Fields

        /// <summary>
        /// This one image is used both for the sprite drawn on the preview and for the command
        /// icon.
        /// </summary>
        private const string m_SpriteFilePath = "pack://application:,,,/Dop.Correction.CreativeBlur;Component/Resources/cursor.png";

        /// <summary>
        /// This field is set in the static constructor, which runs before any instance is created.
        /// It is therefore ready when the instance constructor passes it to the base class.
        /// </summary>
        private static readonly PreviewMode requiredPreviewMode;
        /// <summary>
        /// This is the whole image in relative coordinates. Rect.Contains counts points on the
        /// edges as inside.
        /// </summary>
        private static readonly Rect ValidArea = new Rect(0, 0, 1, 1);

        private readonly Uri spriteUri = new Uri(m_SpriteFilePath);
        private readonly ICustomizeContextService customizeContextService;
        private readonly ICursorsHelper cursorsHelper;
        private readonly ICursors cursors;

        /// <summary>
        /// The square of half the sprite's larger pixel side, compared with a squared distance in
        /// IsOverCenter. For a 32×24 sprite, max(16, 12) = 16, which gives 256, so points within 16
        /// px of the centre count as over it.
        /// </summary>
        private double spriteSquareSize;
        /// <summary>
        /// This holds the context from the most recent CreateContext call. The mouse handlers use
        /// it, not their context argument.
        /// </summary>
        private CreativeBlurToolContext toolContext;

        private Texture sprite;
        private GpuControl gpuControl;
        /// <summary>
        /// Set once per press in MouseDown. While it is false, UpdateCenter ignores the rest of the
        /// drag.
        /// </summary>
        private bool isDragStartPositionValid;

        private BitmapImage icon;
        private PreviewToolCommandDescriptor commandDescriptor;

        /// <summary>
        /// The sprite texture is loaded right away, so PostRenderAreaInContext can check
        /// sprite.IsValid without a null check.
        /// </summary>
        [ImportingConstructor]
        public CreativeBlurPreviewTool([NotNull] ICustomizeContextService customizeContextService,
            [NotNull] ICursorsHelper cursorsHelper, [NotNull] ICursors cursors) : base(requiredPreviewMode)
        {
            this.customizeContextService = customizeContextService;
            this.cursorsHelper = cursorsHelper;
            this.cursors = cursors;

            CreateSprite();
        }

        static CreativeBlurPreviewTool()
        {
            var modeDescriptor = new ModeDescriptor();
            modeDescriptor.Add(2, false);

            requiredPreviewMode = new PreviewMode(modeDescriptor);
        }

        #endregion

        #region Overrides of PreviewTool

        public override IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                // The descriptor and its icon are built on first access and then reused.
                if (commandDescriptor == null)
                {
                    commandDescriptor = new PreviewToolCommandDescriptor(
                        icon: BuildIcon(),
                        displayName: Resources.ToolName,
                        toolTip: Resources.ToolName);
                }

                return commandDescriptor;
            }
        }

        public override bool AffectsToolControlBar
        {
            get { return true; }
        }

        public override FrameworkElement GetToolControlBar()
        {
            return null;
        }

        /// <summary>
        /// An area counts as active only when this tool is active and the mode element is the
        /// corrected view.
        /// </summary>
        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
        {
            return IsActive && modeDescription.IsCorrected;
        }

        /// <summary>
        /// This tool reports no preview mode as compatible.
        /// </summary>
        public override bool IsModeCompatible(PreviewMode mode)
        {
            return false;
        }

        public override PreviewToolContext CreateContext(DisplayArea area)
        {
            // The subscription lets centre changes made through the controller, such as undo,
            // repaint the sprite.
            toolContext = new CreativeBlurToolContext(area, customizeContextService);
            toolContext.CenterChanged += ToolContextOnCenterChanged;
            return toolContext;
        }

        private void ToolContextOnCenterChanged()
        {
            // gpuControl is only set in PostRenderAreaInContext. A controller change that arrives
            // before the first render has nothing to invalidate yet.
            if (gpuControl != null) gpuControl.Invalidate();
        }

        /// <summary>
        /// The context's own result is discarded. The event is always reported as handled.
        /// </summary>
        public override bool HandleRoutedEvent(PreviewToolContext context, bool tracking)
        {
            CreativeBlurToolContext.ContextHandleRoutedEvent(context, tracking);

            return true;
        }

        /// <summary>
        /// Only a left-button press reports true.
        /// </summary>
        public override bool DownContext(PreviewToolContext context, Point point, DisplayArea area, MouseButtons button)
        {
            base.DownContext(context, point, area, button);
            return (button == MouseButtons.Left);
        }

        public override bool MouseDown(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            if (area == null) return false;

            var originPoint = new Point();

            // Point is a struct, so offsetting the copy leaves mousePoint unchanged for
            // IsOverCenter and UpdateCenter, which take the display-rect offset into account
            // themselves.
            var mousePointClone = mousePoint;
            mousePointClone.Offset(-area.DisplayRect.Left, -area.DisplayRect.Top);
            toolContext.AreaDown.ZoomManager.ScreenToImageRelative(mousePointClone, ref originPoint);

            // A press is accepted if it lands inside the image or on the sprite. Because the
            // sprite can extend past the image edge when the centre is clamped there, a click a
            // few pixels outside the image but within the sprite radius still starts a drag.
            isDragStartPositionValid = ValidArea.Contains(originPoint) || IsOverCenter(area, mousePoint);

            // The centre jumps to the press point at once, with tracking true so the context opens
            // a transaction.
            UpdateCenter(mousePoint, true);

            return true;
        }

        public override bool MouseMove(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            if (area == null) return false;

            UpdateCenter(mousePoint, true);

            return true;
        }

        /// <summary>
        /// This runs even after a rejected press, so the current Center and Active = true are still
        /// written and the transaction is closed.
        /// </summary>
        public override bool MouseUp(Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            Notify(false);
            return true;
        }

        public override Cursor GetCursor(GpuControl control, DisplayArea area, Point mousePoint, PreviewToolContext context)
        {
            // The hand cursor appears within the same circle that IsOverCenter uses for
            // hit-testing.
            if (IsOverCenter(area, mousePoint))
                return cursors.HandCursor;

            return Cursors.Default;
        }

        public override bool PostRenderBefore()
        {
            return true;
        }

        public override bool PostRenderAreaInContext(Color backColor, DisplayArea area, PreviewToolContext context,
            PelveNex.GPU.Connection gpuConnection, GpuControl control)
        {
            // Nothing is drawn while the area blinks as shot, before any context exists, or when
            // the base rendering returns true.
            if (area.BlinkAsShot || toolContext == null || base.PostRenderAreaInContext(backColor, area, context, gpuConnection, control)) return true;
            // The first render captures the control. Until then, Notify and the CenterChanged
            // handler do nothing.
            if (gpuControl == null) gpuControl = control;
            if (!sprite.IsValid) CreateSprite();

            var displayRect = area.DisplayRect;
            // Clipping to the display rectangle keeps the sprite inside this area.
            var clippingRect = new Rect2D((float)displayRect.X, (float)displayRect.Y, (float)displayRect.Width, (float)displayRect.Height);

            Size imageSize;
            if (area.GetReferenceImageSize(out imageSize))
            {
                // The relative centre is scaled to image pixels, then mapped to screen
                // coordinates. For example, (0.5, 0.5) on a 4000×3000 image becomes (2000, 1500).
                // Adding the display offset and subtracting half the sprite size centres a 32-px
                // sprite by shifting it 16 px.
                var spriteCenterPosition = new Vector2D(toolContext.Center);
                spriteCenterPosition.x *= (float)imageSize.Width;
                spriteCenterPosition.y *= (float)imageSize.Height;

                var screenPosition = new Vector2D();
                area.ZoomManager.ImageToScreen(spriteCenterPosition, ref screenPosition);

                screenPosition.x += (float)area.DisplayRect.Left - (sprite.Width / 2f);
                screenPosition.y += (float)area.DisplayRect.Top - (sprite.Height / 2f);
                gpuConnection.DrawSpriteClipped(sprite, new Transform2D(screenPosition), clippingRect);
            }

            return true;
        }

        public override bool RevertChanges(PreviewToolContext context, GpuControl ctrl)
        {
            // The centre is reset to its default, and Notify(false) then writes it and closes the
            // transaction.
            toolContext.RevertChanges();
            Notify(false);
            return true;
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// mousePosition is a copy, so the Offset call changes only this local value. Clamping pins
        /// the centre to the image edge, so a relative x of 1.3 becomes 1.
        /// </summary>
        private void UpdateCenter(Point mousePosition, bool tracking)
        {
            if (!isDragStartPositionValid)
                return;

            var mousePositionOnImage = new Point();
            mousePosition.Offset(-toolContext.AreaDown.DisplayRect.Left, -toolContext.AreaDown.DisplayRect.Top);
            toolContext.AreaDown.ZoomManager.ScreenToImageRelative(mousePosition, ref mousePositionOnImage);

            toolContext.Center = new Point(
                MathHelper.Clamp(mousePositionOnImage.X, 0, 1),
                MathHelper.Clamp(mousePositionOnImage.Y, 0, 1));

            Notify(tracking);
        }

        /// <summary>
        /// Nothing happens until PostRenderAreaInContext has stored gpuControl. After that, the
        /// routed event carries toolContext and the tracking flag, and the control is repainted.
        /// </summary>
        private void Notify(bool tracking)
        {
            if (gpuControl != null)
            {
                var arg = new PreviewToolRoutedEventArgs(toolContext, tracking, this, PreviewToolRoutedEvent);
                gpuControl.Host.RaiseEvent(arg);
                gpuControl.Invalidate();
            }
        }
        
        /// <summary>
        /// The stored value is the squared hit radius, not a side length, which lets IsOverCenter
        /// avoid a square root.
        /// </summary>
        private void CreateSprite()
        {
            BitmapImage spriteBitmapImage = new BitmapImage(spriteUri);
            sprite = new Texture(spriteBitmapImage.PixelWidth, spriteBitmapImage.PixelHeight, spriteBitmapImage);
            spriteSquareSize = Math.Max(spriteBitmapImage.PixelWidth / 2f, spriteBitmapImage.PixelHeight / 2f);
            spriteSquareSize *= spriteSquareSize;
        }

        /// <summary>
        /// The centre is mapped to screen coordinates the same way as when drawing, and the
        /// display-rect offset is added before comparing with the mouse point. The method returns
        /// false when the reference image size is unknown.
        /// </summary>
        private bool IsOverCenter(DisplayArea area, Point mousePoint)
        {
            Size imageSize;
            if (area.GetReferenceImageSize(out imageSize))
            {
                var spriteCenterPosition = new Vector2D(toolContext.Center);
                spriteCenterPosition.x *= (float)imageSize.Width;
                spriteCenterPosition.y *= (float)imageSize.Height;

                var screenPosition = new Vector2D();
                area.ZoomManager.ImageToScreen(spriteCenterPosition, ref screenPosition);

                var deltaX = (float)(screenPosition.x - mousePoint.X + area.DisplayRect.X);
                var deltaY = (float)(screenPosition.y - mousePoint.Y + area.DisplayRect.Y);

                return deltaX * deltaX + deltaY * deltaY <= this.spriteSquareSize;
            }
            return false;
        }

        /// <summary>
        /// A separate BitmapImage from the sprite's is created once and cached.
        /// </summary>
        private ImageSource BuildIcon()
        {
            if (icon == null)
            {
                icon = new BitmapImage(new Uri(m_SpriteFilePath));
            }
            return icon;
        }

        #endregion
    }
}
