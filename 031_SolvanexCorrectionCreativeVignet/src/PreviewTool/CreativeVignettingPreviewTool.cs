/*
 * Lets the user drag the vignette centre with an on-image handle. CreateContext builds the
 * per-area context and listens for centre changes made elsewhere. On mouse down, the tool decides
 * whether a drag may start: the press must be inside the image or over the handle. Each press and
 * move then converts the screen point to image-relative coordinates, clamps it into the context's
 * Center, and calls Notify. Notify raises a routed event and redraws, while HandleRoutedEvent
 * hands events to the context, which writes to the settings controller. Rendering projects Center
 * back to screen space and draws the cursor.png sprite there. The GpuControl is captured at the
 * first render, and Notify does nothing before then.
 */
using System;
using System.ComponentModel.Composition;
using System.Resources;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solvanex.Correction.CreativeVignetting.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility.Attributes;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.UI;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;
using PostSharp.Patterns.Contracts;
using Cursor = System.Windows.Forms.Cursor;


namespace Solvanex.Correction.CreativeVignetting.PreviewTool
{
    [ExportModuleType("CreativeVignettingPreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CreativeVignettingPreviewTool : PelveNex.UI.UI.Viewing.Tools.PreviewTool
    {
        /// <summary>
        /// Built once in the static constructor and passed to the base constructor by every
        /// instance.
        /// </summary>
        private static readonly PreviewMode requiredPreviewMode;
        /// <summary>
        /// Unit square in image-relative coordinates. A press whose relative point lies in it
        /// counts as a press on the image.
        /// </summary>
        private static readonly Rect ValidArea;
        private readonly Uri spriteUri = new Uri("pack://application:,,,/Solvanex.Correction.CreativeVignetting;Component/Resources/cursor.png");
        private readonly ICursorsHelper cursorsHelper;
        private readonly ICursors cursors;
        private readonly ICustomizeContextService customizeContextService;
        /// <summary>
        /// Squared radius of the handle's hit circle, compared against squared distances in
        /// IsOverCenter so no square root is needed.
        /// </summary>
        private double spriteSquareSize;
        /// <summary>
        /// Context from the latest CreateContext call. The mouse, render and revert code use it,
        /// and it is null until that first call.
        /// </summary>
        private CreativeVignettingToolContext toolContext;
        private Texture sprite;
        private GpuControl gpuControl;
        /// <summary>
        /// Decided once per press in MouseDown. It gates every UpdateCenter call, so a drag that
        /// starts outside the image and off the handle moves nothing.
        /// </summary>
        private bool isDragStartPositionValid;
        private BitmapImage icon;
        private PreviewToolCommandDescriptor commandDescriptor;

        [ImportingConstructor]
        public CreativeVignettingPreviewTool([NotNull] ICustomizeContextService customizeContextService, [NotNull] ICursorsHelper cursorsHelper, [NotNull] ICursors cursors)
            : base(requiredPreviewMode)
        {
            this.customizeContextService = customizeContextService;
            this.cursorsHelper = cursorsHelper;
            this.cursors = cursors;


            // Loads the handle texture up front. PostRenderAreaInContext rebuilds it if the
            // texture is no longer valid.
            CreateSprite();
        }

        public override IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                // Built on first access and reused afterwards, with the tool name as both the
                // label and the tooltip text.
                if (commandDescriptor == null)
                {
                    commandDescriptor = new PreviewToolCommandDescriptor(BuildIcon(), Resources.ToolName, Resources.ToolName, false, -1, null);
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

        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
        {
            // Handles only areas showing the corrected view, and only while the tool is active.
            return IsActive && modeDescription.IsCorrected;
        }

        public override bool IsModeCompatible(PreviewMode mode)
        {
            return false;
        }

        public override PreviewToolContext CreateContext(DisplayArea area)
        {
            // Each call replaces the stored context, so later mouse and render handling act on the
            // most recently created one.
            toolContext = new CreativeVignettingToolContext(area, customizeContextService);
            toolContext.CenterChanged += ToolContextOnCenterChanged;
            return toolContext;
        }

        private void ToolContextOnCenterChanged()
        {
            // Redraws when the centre changes elsewhere, such as undo or palette edits. Skipped
            // until a render has stored gpuControl.
            if (gpuControl != null)
            {
                gpuControl.Invalidate();
            }
        }

        public override bool HandleRoutedEvent(PreviewToolContext context, bool tracking)
        {
            // Always reports the event as handled, even when the context ignores it (wrong type,
            // no AreaDown or no controller).
            CreativeVignettingToolContext.ContextHandleRoutedEvent(context, tracking);
            return true;
        }

        public override bool DownContext(PreviewToolContext context, global::System.Windows.Point point, DisplayArea area, MouseButtons button)
        {
            base.DownContext(context, point, area, button);
            // The base handling always runs, but only the left button is claimed.
            return button == MouseButtons.Left;
        }

        public override bool MouseDown(global::System.Windows.Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            if (area != null)
            {
                var mousePointRelative = new global::System.Windows.Point();
                var mousePointClamped = mousePoint;
                // Screen points are first made relative to the area's display rectangle, because
                // ScreenToImageRelative works in area-local coordinates.
                mousePointClamped.Offset(-area.DisplayRect.Left, -area.DisplayRect.Top);
                toolContext.AreaDown.ZoomManager.ScreenToImageRelative(mousePointClamped, ref mousePointRelative);
                // Rect.Contains includes the edges, so relative (1.0, 0.5) is valid. A point such
                // as (1.2, 0.5) is valid only if it lies over the handle.
                isDragStartPositionValid = ValidArea.Contains(mousePointRelative) || IsOverCenter(area, mousePoint);
                // Passing tracking true moves the centre to the click point at once and keeps the
                // controller transaction open for the drag.
                UpdateCenter(mousePoint, true);
                return true;
            }

            return false;
        }

        public override bool MouseMove(global::System.Windows.Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            if (area != null)
            {
                // Has no effect unless MouseDown marked the drag start valid.
                UpdateCenter(mousePoint, true);
                return true;
            }

            return false;
        }

        public override bool MouseUp(global::System.Windows.Point mousePoint, DisplayArea area, PreviewToolContext context, GpuControl control)
        {
            // Sends the final, non-tracking notification. When this reaches HandleRoutedEvent, the
            // context ends its open transaction.
            Notify(false);
            return true;
        }

        public override Cursor GetCursor(GpuControl control, DisplayArea area, global::System.Windows.Point mousePoint, PreviewToolContext context)
        {
            // Shows the hand cursor only inside the handle's hit circle, so the user can see where
            // a drag will grab the handle.
            if (IsOverCenter(area, mousePoint))
            {
                return cursors.HandCursor;
            }

            return Cursors.Default;
        }


        public override bool PostRenderBefore()
        {
            return true;
        }


        public override bool PostRenderAreaInContext(Color backColor, DisplayArea area, PreviewToolContext context, Connection gpuConnection, GpuControl control)
        {
            // Drawing is skipped while the area blinks as shot, before any context exists, or when
            // the base render already handled the area. True is returned in those cases too.
            if (area.BlinkAsShot || toolContext == null || base.PostRenderAreaInContext(backColor, area, context, gpuConnection, control))
            {
                return true;
            }

            if (gpuControl == null)
            {
                // The first control seen here is kept for Notify and for redraws on centre
                // changes.
                gpuControl = control;
            }

            if (!sprite.IsValid)
            {
                CreateSprite();
            }

            var areaDisplayRect = area.DisplayRect;
            // The sprite is clipped to the area's display rectangle so it never spills into
            // neighbouring areas.
            var viewport = new Rect2D((float)areaDisplayRect.X, (float)areaDisplayRect.Y, (float)areaDisplayRect.Width, (float)areaDisplayRect.Height);

            Size referenceImageSize;
            if (area.GetReferenceImageSize(out referenceImageSize))
            {
                // Scales the relative centre to reference-image pixels. For example, Center (0.5,
                // 0.25) on a 6000×4000 image gives (3000, 1000) before conversion to screen space.
                var size = new Vector2D(toolContext.Center);
                size.x *= (float)referenceImageSize.Width;
                size.y *= (float)referenceImageSize.Height;

                var imagePosition = new Vector2D();
                area.ZoomManager.ImageToScreen(size, ref imagePosition);
                // The display-rectangle offset moves the point into control coordinates.
                // Subtracting half the sprite size centres the sprite on the point instead of
                // placing its top-left corner there.
                imagePosition.x += (float)area.DisplayRect.Left - (sprite.Width / 2.0f);
                imagePosition.y += (float)area.DisplayRect.Top - (sprite.Height / 2.0f);


                gpuConnection.DrawSpriteClipped(sprite, new Transform2D(imagePosition), viewport);
            }

            return true;
        }


        public override bool RevertChanges(PreviewToolContext context, GpuControl control)
        {
            // Resets the context's centre to the controller default. Notify(false) then pushes it
            // as a single completed change and redraws.
            toolContext.RevertChanges();
            Notify(false);
            return true;
        }

        private void UpdateCenter(Point mousePosition, bool tracking)
        {
            if (isDragStartPositionValid)
            {
                Point mousePointRelative = new Point();
                // Point is a struct, so this offset changes only the local copy and not the
                // caller's value.
                mousePosition.Offset(-toolContext.AreaDown.DisplayRect.Left, -toolContext.AreaDown.DisplayRect.Top);
                toolContext.AreaDown.ZoomManager.ScreenToImageRelative(mousePosition, ref mousePointRelative);

                // Clamping keeps the centre on the image even when the drag leaves it. For
                // example, relative (-0.1, 1.3) becomes (0, 1).
                toolContext.Center = new Point(MathHelper.Clamp(mousePointRelative.X, 0, 1), MathHelper.Clamp(mousePointRelative.Y, 0, 1));
                Notify(tracking);
            }
        }

        private void Notify(bool tracking)
        {
            // Until a render has stored gpuControl, no event is raised and no redraw happens, so
            // the controller does not receive the change.
            if (gpuControl != null)
            {
                var args = new PreviewToolRoutedEventArgs(toolContext, tracking, this, PreviewToolRoutedEvent);
                gpuControl.Host.RaiseEvent(args);

                gpuControl.Invalidate();
            }
        }

        /// <summary>
        /// Load the sprite texture and derive the squared hit radius from its pixel size.
        /// </summary>
        private void CreateSprite()
        {
            var bi = new BitmapImage(spriteUri);
            sprite = new Texture(bi.PixelWidth, bi.PixelHeight, bi);

            // The hit radius is half the larger sprite side. A 64×48 sprite gives max(32, 24) =
            // 32, stored squared as 1024.
            spriteSquareSize = Math.Max(bi.PixelWidth / 2.0f, bi.PixelHeight / 2.0f);
            spriteSquareSize *= spriteSquareSize;

        }


        /// <summary>
        /// Projects Center to screen space the same way as rendering does, then tests whether the
        /// mouse is within the hit circle around that point. Returns false when the area has no
        /// reference image size.
        /// </summary>
        private bool IsOverCenter(DisplayArea area, global::System.Windows.Point mousePoint)
        {
            Size referenceImageSize;
            if (area.GetReferenceImageSize(out referenceImageSize))
            {
                var size = new Vector2D(toolContext.Center);
                size.x *= (float)referenceImageSize.Width;
                size.y *= (float)referenceImageSize.Height;

                var imagePosition = new Vector2D();
                area.ZoomManager.ImageToScreen(size, ref imagePosition);

                // Adding the display-rectangle origin makes the projected centre comparable with
                // the control-space mouse point.
                float distanceX = (float)(imagePosition.x - mousePoint.X + area.DisplayRect.X);
                float distanceY = (float)(imagePosition.y - mousePoint.Y + area.DisplayRect.Y);

                return (distanceX * distanceX + distanceY * distanceY) <= spriteSquareSize;
            }

            return false;
        }

        private ImageSource BuildIcon()
        {
            // Loaded once and cached. It uses the same image resource as the handle sprite.
            if (icon == null)
            {
                icon = new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.CreativeVignetting;Component/Resources/cursor.png"));
            }

            return icon;
        }

        static CreativeVignettingPreviewTool()
        {
            // The single descriptor entry built here is the preview mode that every instance
            // requires.
            ModeDescriptor modeDescriptor = new ModeDescriptor();
            modeDescriptor.Add(2, false);
            requiredPreviewMode = new PreviewMode(modeDescriptor);

            ValidArea = new Rect(0, 0, 1, 1);
        }
    }
}
