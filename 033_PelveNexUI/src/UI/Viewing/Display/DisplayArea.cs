/*
 * Draws one viewer area onto a GPU connection. On each call it chooses the tool-filtered,
 * corrected or reference preview from blinkAsShot, useToolFilter and the mode descriptor, then
 * scales that preview's images onto the rectangle that ZoomManager maps from the image, clipped to
 * DisplayRect. Text overlays (error, as-shot, info and full-corrected tags) are WPF elements that
 * TextureHelper lays out and rasterizes into cached textures. Changing their text disposes the
 * cached texture, and the next paint rebuilds it. MultiscaleImagePicker orders the images by scale
 * and shares previousQualityMode with the area by ref, so low-quality images are shown until the
 * high-quality output has the same sequence id. The grid is drawn separately in
 * PostRenderInContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.CorrectionEngine.Interfaces.Color;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;

namespace PelveNex.UI.UI.Viewing.Display
{
    

    /// <summary>
    /// Which item and output are shown is worked out again on every call from blinkAsShot,
    /// useToolFilter and ModeDescriptorElement, so changing those flags takes effect on the next
    /// render without any invalidation.
    /// </summary>
    public class DisplayArea : DependencyObject, LandeZa.OpticsPro.Interfaces.IDisplayArea
    {
        /// <summary>
        /// Pixel distance of the tag sprites from DisplayRect's top-left corner; it is also the
        /// uniform layout margin used when rasterizing overlay and message elements.
        /// </summary>
        private const int MarginPointXY = 10;
        /// <summary>
        /// Static, so SetGridSize changes the grid spacing for every area at once. The value is in
        /// screen pixels and must be positive for the grid loops in RenderGrid to end.
        /// </summary>
        private static float gridSize = 50f;

        /// <summary>
        /// Cached rasterizations of overlay text. Each one is null until it is first painted, and
        /// its text setter disposes it so that the next paint rebuilds it.
        /// </summary>
        private Texture asShotTexture;
        private bool blinkAsShot;
        private string errorText;

        private Texture errorTexture;
        private string fullCorrectedInfoTag;

        private Texture fullCorrectedInfoTexture;
       
        private string imageInfoTag;
        private Texture imageInfoTexture;
        /// <summary>
        /// Built lazily by BuildError on the first error paint and reused afterwards; only its text
        /// changes.
        /// </summary>
        private IDisplayError xamlError;
        private bool useToolFilter;

        /// <summary>
        /// Passed by ref into each new MultiscaleImagePicker, so the switch to high quality
        /// persists across the per-frame pickers instead of being decided from scratch each time.
        /// </summary>
        private LandeZa.OpticsPro.Interfaces.Preview.QualityMode previousQualityMode;

        public event Action<bool> BlinkAsShotChanged;

        public event Action ImageRendered;
        
        public event Action<uint, ITargetImage> TargetImageRendered;

        public DisplayArea(ModeDescriptorElement modeDescriptorElement, PelveNex.UI.UI.ZoomManager.ZoomManager zoomManager, ViewerContext viewerContext, bool multiAreaMode)
        {
            ModeDescriptorElement = modeDescriptorElement;
            ZoomManager = zoomManager;
            ViewerContext = viewerContext;
            MultiAreaMode = multiAreaMode;
        }

        /// <summary>
        /// There is no IDisposable here, so apart from the text setters this finalizer is the only
        /// place the four cached textures are released.
        /// </summary>
        ~DisplayArea()
        {
            TextureHelper.DisposeTexture(ref errorTexture);
            TextureHelper.DisposeTexture(ref asShotTexture);
            TextureHelper.DisposeTexture(ref fullCorrectedInfoTexture);
            TextureHelper.DisposeTexture(ref imageInfoTexture);
        }

        public bool BlinkAsShot
        {
            get
            {
                return blinkAsShot;
            }
            set
            {
                // When the mode is not corrected, the assignment is dropped silently and no event
                // is raised.
                if (ModeDescriptorElement.IsCorrected)
                {
                    blinkAsShot = value;
                    // Raised for every accepted assignment, even when the value is unchanged.
                    RaiseBlinkAsShotChanged();
                }
            }
        }

		public bool UseToolFilter
		{
			get
			{
				return useToolFilter;
			}

			set
			{
				useToolFilter = value;
		        
				// Turning the filter off also clears the context's tool preview filter; turning it
				// on only sets the flag.
				if(!value)
					ViewerContext.ClearToolPreviewFilter();
			}
		}

		#region Implementation of IDisplayArea

        public Rect DisplayRect
        {
            get;
            set;
        }

        public bool IsReadyToDraw
        {
            get
            {
                return HasContext && !ViewerContext.LoadImageFailed;
            }
        }

        public bool HasContext
        {
            get
            {
                return ViewerContext != null;
            }
        }

        public bool IsVoid
        {
            get;
            set;
        }

        public bool IsError
        {
            get
            {
                // Without a context there is no error, so RenderInContext falls through to the
                // void path instead.
                if (!HasContext)
                    return false;

                return ViewerContext.ProcessingError != null;
            }
        }

        public bool IsGridOn
        {
            get;
            set;
        }

        public bool IsInfoOn
        {
            get;
            set;
        }

        public ModeDescriptorElement ModeDescriptorElement { get; private set; }

        public bool MultiAreaMode { get; private set; }

        public ViewerContext ViewerContext { get; private set; }
    
        public PelveNex.UI.UI.ZoomManager.ZoomManager ZoomManager { get; private set; }

        public bool IsInImage(Point screenPoint)
        {
            Point point = new Point();
            Size itemSize = GetItemSize();
            // Only the success flag of the mapping is used; the image point it computes is
            // discarded.
            return ZoomManager.ScreenToImage(ZoomManager.ViewportSize, itemSize, screenPoint, ref point);
        }

        #endregion
        public bool IsCorrectedItem
        {
            get
            {
                // True only when not blinking and the mode is neither alt-ref nor as-shot.
                // Blinking therefore turns a corrected area into a reference display.
                return !blinkAsShot && !ModeDescriptorElement.IsAltRef && !ModeDescriptorElement.IsAsShot;
            }
        }

        public static void SetGridSize(float size)
        {
            gridSize = size;
        }

        public Rect2D GetDrawRectangle()
        {
            // Maps the image's two opposite corners to screen space. Min and Abs keep the
            // rectangle positive when rotation places the far corner to the left or above: base
            // (630,420) and last (30,20) give (30,20,600,400), the same as the unswapped order.
            Point basePixel = new Point(0, 0);
            Point lastPixel = new Point(ZoomManager.ImageSize.Width, ZoomManager.ImageSize.Height);
            
            ZoomManager.ImageToScreen(basePixel, ref basePixel);
            basePixel.Offset(DisplayRect.X, DisplayRect.Y);

            ZoomManager.ImageToScreen(lastPixel, ref lastPixel);
            lastPixel.Offset(DisplayRect.X, DisplayRect.Y);

            return new Rect2D((float) Math.Round(Math.Min(basePixel.X, lastPixel.X)),
                              (float) Math.Round(Math.Min(basePixel.Y, lastPixel.Y)),
                              (float) Math.Round(Math.Abs(lastPixel.X - basePixel.X)),
                              (float) Math.Round(Math.Abs(lastPixel.Y - basePixel.Y)));
        }

        public Rect2D GetClippedDrawRectangle()
        {
            Rect2D drawRectangle = GetDrawRectangle();
            // Only the position is replaced; width and height are kept, so the rectangle is
            // shifted rather than cropped. An x of -40 becomes DisplayRect.X.
            if (drawRectangle.Position.x < 0)
                drawRectangle.Position.x = (float)DisplayRect.X;
            if (drawRectangle.Position.y < 0)
                drawRectangle.Position.y = (float)DisplayRect.Y;
            return drawRectangle;
        }

        public bool GetReferenceImageSize(out Size imageSize)
        {
            ViewerItem referenceItem;
            // Priority is tool filter, then corrected, then reference. Unlike GetItemSize,
            // UseToolFilter here is not gated by blinkAsShot.
            if (UseToolFilter)
            {
                referenceItem = ViewerContext.IntermediateItem;
            }
            else if (IsCorrectedItem)
            {
                referenceItem = ViewerContext.CorrectedItem;
            }
            else
            {
                referenceItem = ViewerContext.ReferenceItem;
            }

            if (referenceItem == null)
            {
                imageSize = new Size();
                return false;
            }

            imageSize = new Size(referenceItem.PreviewSize.Width, referenceItem.PreviewSize.Height);
            return true;
        }

        public bool GetReferenceSizeAndRotation(out Size imageSize, out ImageRotation rotation)
        {
            rotation = GetRotation();
            return GetReferenceImageSize(out imageSize);
        }

        public ImageRotation GetRotation()
        {
            // Ignores the tool filter and picks between the corrected and reference items only;
            // with no item or no source the rotation is Clockwise0.
            var item = IsCorrectedItem
                ? ViewerContext.CorrectedItem.Item
                : ViewerContext.ReferenceItem.Item;

            return item?.Source != null
                ? RotationHelper.Instance.ComputeItemRotation(item)
                : ImageRotation.Clockwise0;
        }

        public bool GetVisiblePixel(Point point, out Color? color, uint radius, PelveNex.CorrectionEngine.Interfaces.Color.IColorSpace destColorSpace = null)
        {
            color = null;
            var image = GetImageToDraw();
            if(image != null)
            {
                Point imagePoint = new Point();
                Size itemSize = GetItemSize();
                // The screen point is mapped into full-scale image pixels, which are truncated to
                // uint for the lookup.
                if(ZoomManager.ScreenToImage(ZoomManager.ViewportSize, itemSize, point, ref imagePoint))
                {
                    // The picker asks the high-quality output first and falls back to the
                    // low-quality one when that returns null.
                    color = image.GetColor((uint)imagePoint.X, (uint)imagePoint.Y, radius, destColorSpace);
                }
            }
            return color.HasValue;
        }


        public bool GetInputImagePixel(Point point, out Color? color, uint radius = 0, PelveNex.CorrectionEngine.Interfaces.Color.IColorSpace destColorSpace = null)
        {
            // The point is used directly as image pixel coordinates without zoom mapping, and the
            // lookup always reads the corrected item.
            color = ViewerContext.CorrectedItem.PickColor((uint)point.X, (uint)point.Y, radius, destColorSpace);
            return color.HasValue;
        }

        public bool IsSameModeDescription(ModeDescriptorElement modeElement)
        {
            return ModeDescriptorElement != null && ModeDescriptorElement.Equals(modeElement);
        }

        public virtual Size MeasureIdeal()
        {
            const double defaultSize = 500; // arbitrary, used when no context associated
            Size imageSize;
            if (!GetReferenceImageSize(out imageSize))
            {
                return new Size(defaultSize, defaultSize);
            }

            Size itemIdealSize = imageSize;
            var rotation = GetRotation();

            // A quarter turn swaps the axes: a 4000x3000 preview at Clockwise90 measures
            // 3000x4000.
            if(rotation == ImageRotation.Clockwise90 || rotation == ImageRotation.Clockwise270)
            {
                itemIdealSize.Width = imageSize.Height;
                itemIdealSize.Height = imageSize.Width;
            }
            return itemIdealSize;
        }

        /// <summary>
        /// Draws the area: the error message when processing failed; otherwise each image the mode
        /// picks, scaled onto the draw rectangle and clipped to DisplayRect (TargetImageRendered
        /// per scale, then ImageRendered), and the as-shot or info tag. With nothing to draw the
        /// area is void.
        /// </summary>
        public void RenderInContext(System.Windows.Media.Color backgroundColor, Connection gpuConnection)
        {
            // Error state takes over the whole area; no image, tag or event is produced.
            if (IsError)
            {
                PaintError(gpuConnection);
                return;
            }

            // Enumerating picker.Images runs the picker's deferred LINQ ordering once per frame.
            var picker = IsReadyToDraw ? GetImageToDraw() : null;
            var images = picker == null ? new List<Tuple<uint, ITargetImage>>() : picker.Images.ToList();
            // Recomputed on every render, so IsVoid reflects only the most recent frame.
            IsVoid = images.Count == 0;
            if (IsVoid)
                return;

            Rect2D drawRect = GetDrawRectangle();
            Rect2D clip = new Rect2D((float)DisplayRect.X, (float)DisplayRect.Y, (float)DisplayRect.Width, (float)DisplayRect.Height);
            foreach (var scaled in images)
            {
                // Each image gets a fresh texture per frame, which is disposed right after its
                // single draw.
                using (var texture = new Texture((int)scaled.Item2.Width, (int)scaled.Item2.Height, scaled.Item2.ToWrappedBitmapSource()))
                {
                    // A uniform scale fits the image's width to the draw rectangle. A
                    // 1200-pixel-wide image on a 600-wide rectangle gets 0.5. Images are drawn in
                    // the picker's order, so later ones paint over earlier ones.
                    var transform = new Transform2D().Scale(drawRect.Width / scaled.Item2.Width).Offset(drawRect.Position);
                    gpuConnection.DrawSpriteClipped(texture, transform, clip);
                }
                RaiseTargetImageRendered(scaled.Item1, scaled.Item2);
            }
            RaiseImageRendered();

            // The as-shot tag replaces the info tag while blinking. The full-corrected tag is
            // drawn in addition at the same position whenever its text is non-empty.
            if (blinkAsShot)
                PaintAsShotTag(gpuConnection);
            else if (IsInfoOn)
                PaintInfoTag(gpuConnection);
            if (!string.IsNullOrEmpty(fullCorrectedInfoTag))
                PaintFullCorrectedInfoTag(gpuConnection);
        }

        public virtual void PostRenderInContext(System.Windows.Media.Color backgroundColor, Connection gpuConnection)
        {

            // The grid is drawn in this separate pass and is skipped in error state.
            if (!IsError)
                RenderGrid(gpuConnection);
        }

        public void SetErrorText(string text)
        {
            // PaintError calls this every frame, so disposing only on a real change keeps the
            // texture cached.
            if (text != errorText)
            {
                errorText = text;
                TextureHelper.DisposeTexture(ref errorTexture);
            }
        }

        public void SetFullCorrectedInfoTag(string text)
        {
            // Disposes unconditionally, even when the text is the same.
            fullCorrectedInfoTag = text;
            TextureHelper.DisposeTexture(ref fullCorrectedInfoTexture);
        }

        /// <summary>
        /// Forces the message to be rasterized again with unchanged text.
        /// </summary>
        public void RefreshErrorMessage()
        {
            TextureHelper.DisposeTexture(ref errorTexture);
        }

        public bool TryGetScreenCoordinates(Point outputAbsoluteScreenCoordinates, bool clampToImage, out Point screenCoordinates)
        {
            screenCoordinates = new Point();
    
            // The input is first mapped image-to-screen; on failure the result stays (0,0) and
            // false is returned.
            if (!this.ZoomManager.ImageToScreen(outputAbsoluteScreenCoordinates, ref screenCoordinates))
                return false;

            // Normalized corners (0,0) and (1,1) are rotated back by the view orientation and
            // converted to screen space. This gives the clamp bounds for the visible image.
            Point topLeft = RotateFromScreenToImage(new Point(0, 0));
            this.ZoomManager.ImageRelativeToScreen(topLeft, ref topLeft);

		    Point bottomRight = RotateFromScreenToImage(new Point(1, 1));
		    this.ZoomManager.ImageRelativeToScreen(bottomRight, ref bottomRight);

            if (clampToImage)
            {
                screenCoordinates.X = MathHelper.Clamp(screenCoordinates.X,
    			    topLeft.X,
				    bottomRight.X);

                screenCoordinates.Y = MathHelper.Clamp(screenCoordinates.Y,
			        topLeft.Y,
				    bottomRight.Y);
            }

		    // The offset is applied after clamping, so the clamp works in area-local coordinates.
		    screenCoordinates.Offset(DisplayRect.X, DisplayRect.Y);

            return true;
        }

        private Point RotateFromScreenToImage(Point coordinates)
        {
            // RotateTransform rotates about the origin, so the point is centred on 0.5 first. With
            // Orientation 90, (0,0) becomes (-0.5,-0.5), rotates to (-0.5,0.5) and ends at (0,1).
            RotateTransform rotation = new RotateTransform(-ZoomManager.Orientation);
            Point rotated = rotation.Transform(new Point(coordinates.X - 0.5, coordinates.Y - 0.5));
            rotated.Offset(0.5, 0.5);
            return rotated;
        }

        /// <summary>
        /// Override point for the error element. The default is a VoidMessage, whose width and
        /// height are used to centre it.
        /// </summary>
        protected virtual IDisplayError BuildError()
        {
            return new VoidMessage();
        }

       

        /// <summary>
        /// Both the info and as-shot textures render imageInfoTag, so both are dropped.
        /// </summary>
        private void SetImageInfoTag(string text)
        {
            imageInfoTag = text;
            TextureHelper.DisposeTexture(ref imageInfoTexture);
            TextureHelper.DisposeTexture(ref asShotTexture);
        }

        /// <summary>
        /// Selects the tool-corrected or corrected output, each paired with its thumbnail output
        /// and the shared quality mode. The reference path uses the constructor that always merges
        /// both qualities and leaves previousQualityMode untouched.
        /// </summary>
        private IMultiscaleImagePicker GetImageToDraw()
        {
            if (ViewerContext == null)
                return null;

            if (!blinkAsShot && UseToolFilter)
                return new MultiscaleImagePicker(ViewerContext.GetToolCorrectedPreviewOutput(), ViewerContext.GetThumbnailIntermediatePreviewOutput(), ref previousQualityMode);

            if (!blinkAsShot && IsCorrectedItem)
                return new MultiscaleImagePicker(ViewerContext.GetCorrectedPreviewOutput(), ViewerContext.GetThumbnailCorrectedPreviewOutput(), ref previousQualityMode);

            return new MultiscaleImagePicker(ViewerContext.GetReferencePreviewOutput(), ViewerContext.GetThumbnailReferencePreviewOutput());
        }

        /// <summary>
        /// Mirrors GetImageToDraw's selection, except that the tool-filter case also returns the
        /// corrected item.
        /// </summary>
        private IDopItem GetItem()
        {
            if (ViewerContext == null)
                return null;
            
            if (!blinkAsShot && UseToolFilter)
                return ViewerContext.CorrectedItem.Item;

            if(!blinkAsShot && IsCorrectedItem)
                return ViewerContext.CorrectedItem.Item;

            return ViewerContext.ReferenceItem.Item;
        }

        /// <summary>
        /// Mirrors GetImageToDraw's selection, so screen-to-image mapping uses the preview size of
        /// the output being drawn.
        /// </summary>
        public Size GetItemSize()
        {
            if (ViewerContext == null)
                return Size.Empty;

            if (!blinkAsShot && UseToolFilter)
                return new Size(ViewerContext.IntermediateItem.PreviewSize.Width, ViewerContext.IntermediateItem.PreviewSize.Height);

            if(!blinkAsShot && IsCorrectedItem)
                return new Size(ViewerContext.CorrectedItem.PreviewSize.Width, ViewerContext.CorrectedItem.PreviewSize.Height);

            return new Size(ViewerContext.ReferenceItem.PreviewSize.Width, ViewerContext.ReferenceItem.PreviewSize.Height);
        }


        private void PaintAsShotTag(Connection gpuConnection)
        {
            // The tag sits MarginPointXY pixels inside DisplayRect's top-left corner, with the
            // rectangle's origin truncated to int.
            Transform2D transform = new Transform2D(new Vector2D(MarginPointXY+(int)DisplayRect.X, MarginPointXY+(int) DisplayRect.Y));
            // Picks up a changed reference tag and drops the stale textures before they are
            // rebuilt.
            if (ViewerContext != null && ViewerContext.ReferenceInfoTag != imageInfoTag)
                SetImageInfoTag(ViewerContext.ReferenceInfoTag);
            // Rebuilds only when the texture is missing or invalid. The field is passed by ref
            // into the lambda, so the rebuilt texture lands in asShotTexture, and a new AsShot
            // element is laid out each time.
            TextureHelper.CreateTextureIfRequired(ref asShotTexture,
                                                  () =>TextureHelper.LayoutAndCreateTextureVisual(new Thickness(MarginPointXY),
                                                  DisplayRect,
                                                  new AsShot(imageInfoTag),
                                                  ref asShotTexture));

            gpuConnection.DrawSprite(asShotTexture, transform);
           
        }

        private void PaintError(Connection gpuConnection)
        {
            if (ViewerContext != null)
            {
                // The text is read from the context every frame; SetErrorText keeps the texture
                // unless the text changed.
                SetErrorText(ViewerContext.ProcessingError);

                if (xamlError == null)
                    xamlError = BuildError();

                xamlError.SetErrorText(errorText);

                // Storing the return value means a failed layout leaves errorTexture null, so the
                // next frame tries again.
                errorTexture = PaintMessage(gpuConnection, DisplayRect, xamlError, errorTexture);
            }
        }

        /// <summary>
        /// Lays out the message inside rect less the margin, caches its texture through the ref
        /// parameter, and draws it centred in rect. It returns the texture to keep, or null when
        /// nothing was drawn.
        /// </summary>
        public static PelveNex.GPU.Texture PaintMessage(Connection gpuConnection, Rect rect, IDisplayError message, Texture texture)
        {
            if (message == null)
                return null;

            if (
                !TextureHelper.CreateTextureIfRequired(
                    ref texture,
                    () =>{return TextureHelper.LayoutAndCreateTextureVisual(
                        new Thickness(MarginPointXY),
                        rect,
                        message as FrameworkElement,
                        ref texture);
                    })
            ) 
                return null;
            Point errorMessagePosition = rect.TopLeft;
            // Centring uses the message's laid-out size. For an 800x600 rect and a 300x100 message
            // the offset is (250,250), truncated to int.
            errorMessagePosition.Offset((int)((rect.Width-message.ActualWidth)/2), (int)((rect.Height-message.ActualHeight)/2));
            Transform2D transform = new Transform2D(new Vector2D(errorMessagePosition));
            gpuConnection.DrawSprite(texture, transform);
            return texture;
        }

        private void PaintFullCorrectedInfoTag(Connection gpuConnection)
        {
            Transform2D transform = new Transform2D(new Vector2D(MarginPointXY+(int)DisplayRect.X, MarginPointXY+(int) DisplayRect.Y));
            // Uses the same position and margin as the other tags; the text comes from
            // SetFullCorrectedInfoTag.
            TextureHelper.CreateTextureIfRequired(ref fullCorrectedInfoTexture,
                                                  () => TextureHelper.LayoutAndCreateTextureVisual(new Thickness(MarginPointXY),
                                                  DisplayRect,
                                                  new AsShot(fullCorrectedInfoTag),
                                                  ref fullCorrectedInfoTexture));

            gpuConnection.DrawSprite(fullCorrectedInfoTexture, transform);
        }

        private void PaintInfoTag(Connection gpuConnection)
        {
            Transform2D transform = new Transform2D(new Vector2D((MarginPointXY+(int)DisplayRect.X), MarginPointXY+(int) DisplayRect.Y));
            // Same refresh as the as-shot tag; both share imageInfoTag.
            if (ViewerContext != null && ViewerContext.ReferenceInfoTag != imageInfoTag)
                SetImageInfoTag(ViewerContext.ReferenceInfoTag);
            TextureHelper.CreateTextureIfRequired(ref imageInfoTexture,
                                                  () =>
                                                  TextureHelper.LayoutAndCreateTextureVisual(
                                                      new Thickness(MarginPointXY),
                                                      DisplayRect,
                                                      new AsShot(imageInfoTag),
                                                      ref imageInfoTexture));

            gpuConnection.DrawSprite(imageInfoTexture, transform);

            
        }

        private void RenderGrid(Connection gpuConnection)
		{
			if (IsGridOn)
			{
				
				// The grid is shown for as-shot modes only when an intermediate preview exists,
				// and never for alt-ref.
				if (!this.ModeDescriptorElement.IsAsShot || (this.ModeDescriptorElement.IsAsShot && this.ViewerContext.HasIntermediatePreview))
				{
					if (!this.ModeDescriptorElement.IsAltRef)
					{
						Rect displayRect = this.DisplayRect;
						Rect2D parentClipRect = new Rect2D((float)displayRect.X, (float)displayRect.Y, (float)displayRect.Width, (float)displayRect.Height);
						float zoom = (float)this.ZoomManager.Zoom;
                        Size refSize;
					    ImageRotation rotation;
                        // The return value is ignored. Without a reference item refSize stays 0x0,
                        // so rect2 collapses to zero size at the centre and no lines are drawn.
                        GetReferenceSizeAndRotation(out refSize, out rotation);
						int orientation = RotationHelper.Instance.ConvertRotationToDegrees(rotation);
						// Converts the preview size into screen pixels at the current zoom.
						refSize.Width *= (double)zoom;
						refSize.Height *= (double)zoom;
				
						// Swaps only for 90 and 270 degrees, matching the rotated display.
						if (orientation != 0 && orientation % 90 == 0 && orientation % 180 != 0)
						{
							double swap = refSize.Width;
							refSize.Width = refSize.Height;
							refSize.Height = swap;
						}
				

						Rect rect2 = this.DisplayRect;
						// When the image is narrower than the area, the grid is centred on the
						// image's width. An 800-wide area with a 600-wide image gives X += 100 and
						// width 600.
						if (rect2.Width > refSize.Width)
						{
							rect2.X += (rect2.Width - refSize.Width) / 2.0;
							rect2.Width = refSize.Width;
						}
						if (rect2.Height > refSize.Height)
						{
							rect2.Y += (rect2.Height - refSize.Height) / 2.0;
							rect2.Height = refSize.Height;
						}

						System.Windows.Media.Color color = Colors.LightGray;
						Vector2D lineEnd = new Vector2D(rect2.BottomRight);
						Vector2D lineBegin = new Vector2D(rect2.TopLeft);
						Vector2D lineEndEnd = new Vector2D(rect2.BottomLeft);
						// Vertical lines start at the left edge and step by gridSize while
						// strictly left of the right edge. A width of 600 with a grid of 50 gives
						// 12 lines.
						while (lineBegin.x < lineEnd.x)
						{
							// Clipped to DisplayRect, so lines outside the visible area are cut.
							gpuConnection.DrawLineClipped(lineBegin, lineEndEnd, 1f, color, parentClipRect);
							lineBegin.x += gridSize;
							lineEndEnd.x += gridSize;
						}
						lineBegin = new Vector2D(rect2.TopLeft);
						lineEndEnd = new Vector2D(rect2.TopRight);
						// Horizontal lines use the same stepping, bounded by the bottom edge.
						while (lineBegin.y < lineEnd.y)
						{
							gpuConnection.DrawLineClipped(lineBegin, lineEndEnd, 1f, color, parentClipRect);
							lineBegin.y += gridSize;
							lineEndEnd.y += gridSize;
						}
					}
				}
			}
		}

        private void RaiseBlinkAsShotChanged()
        {
            // Copying the delegate first keeps the null check and the call on the same instance if
            // a handler unsubscribes in between.
            var handler = BlinkAsShotChanged;
            if (handler != null) handler(blinkAsShot);
        }

        private void RaiseImageRendered()
        {
            var handler = ImageRendered;
            if (handler != null) handler();
        }

        private void RaiseTargetImageRendered(uint scale, ITargetImage image)
        {
            var handler = this.TargetImageRendered;
            if (handler != null) handler(scale, image);
        }
    }

    class MultiscaleImagePicker : IMultiscaleImagePicker
    {
        /// <summary>
        /// Resolved once for the type and shared by every picker; its Mode decides whether high
        /// quality is allowed at all.
        /// </summary>
        private static readonly IPreviewQualityController PreviewQualityController = Services.Helper.ServiceLocator().GetModule<IPreviewQualityController>(null);

        private readonly IMultiscaleOutput highQualityImages;
        private readonly IMultiscaleOutput lowQualityImages;

        /// <summary>
        /// Builds the list immediately, which may update the caller's quality mode through the ref.
        /// </summary>
        public MultiscaleImagePicker(IMultiscaleOutput highQualityImages, IMultiscaleOutput lowQualityImages, ref QualityMode previousQualityMode)
        {
            this.highQualityImages = highQualityImages;
            this.lowQualityImages = lowQualityImages;
            this.Images = this.GenerateImageList(ref previousQualityMode);
        }

        public MultiscaleImagePicker(IMultiscaleOutput highQualityImages, IMultiscaleOutput lowQualityImages)
        {
            this.highQualityImages = highQualityImages;
            this.lowQualityImages = lowQualityImages;
            this.Images = this.GenerateImageList();
        }

        public IEnumerable<Tuple<uint, ITargetImage>> Images { get; private set; }

        /// <summary>
        /// High quality takes precedence; low quality answers only when the high output is missing
        /// or returns null.
        /// </summary>
        public Color? GetColor(uint fullScaleX, uint fullScaleY, uint radius, PelveNex.CorrectionEngine.Interfaces.Color.IColorSpace destColorSpace)
        {
            return
                    (this.highQualityImages == null ? null : this.highQualityImages.GetColor(fullScaleX, fullScaleY, radius, destColorSpace))
                    ??
                    (this.lowQualityImages == null ? null : this.lowQualityImages.GetColor(fullScaleX, fullScaleY, radius, destColorSpace));
        }

        /// <summary>
        /// Both outputs must exist and be non-empty, otherwise the result is empty. When the
        /// controller disallows high quality, only low images are returned and LowQuality is
        /// recorded. Otherwise the area switches to high only once both outputs' largest SequenceId
        /// match. Low at 7 and high at 5 keeps low; both at 7 sets HighQuality and merges the two
        /// outputs.
        /// </summary>
        private IEnumerable<Tuple<uint,ITargetImage>> GenerateImageList(ref QualityMode previousQualityMode)
        {
            if (this.highQualityImages != null && this.lowQualityImages != null
                && this.highQualityImages.Images.Any() && this.lowQualityImages.Images.Any())
            {
                // The Max calls enumerate the outputs now, while the returned orderings stay
                // deferred until enumerated.
                long highestImagesQualityId = this.highQualityImages.Images.Max(x => x.Item2.SequenceId);
                long lowestImagesQualityId = this.lowQualityImages.Images.Max(x => x.Item2.SequenceId);

                var lowQualityFirst = this.lowQualityImages.Images.OrderByDescending(x => x.Item1);
                var highThenLowQualityFirst = this.highQualityImages.Images.Concat(this.lowQualityImages.Images).OrderByDescending(x => x.Item1);


                if (!PreviewQualityController.Mode.HasFlag(QualityMode.HighQuality))
                {
                    previousQualityMode = QualityMode.LowQuality;
                    return lowQualityFirst;
                }

                if (!previousQualityMode.HasFlag(QualityMode.HighQuality))
                {
                    if (lowestImagesQualityId == highestImagesQualityId)
                        previousQualityMode = QualityMode.HighQuality;
                    else
                        return lowQualityFirst;
                }

                return highThenLowQualityFirst;
            }
            else
                return Enumerable.Empty<Tuple<uint, ITargetImage>>();
        }

        /// <summary>
        /// No quality gating: when both outputs have images, they are merged and ordered by scale,
        /// largest first.
        /// </summary>
        private IEnumerable<Tuple<uint, ITargetImage>> GenerateImageList()
        {
            if (this.highQualityImages != null && this.lowQualityImages != null
                && this.highQualityImages.Images.Any() && this.lowQualityImages.Images.Any())
            {
                return this.highQualityImages.Images.Concat(this.lowQualityImages.Images).OrderByDescending(x => x.Item1);
            }
            else
                return Enumerable.Empty<Tuple<uint, ITargetImage>>();
        }
    }




    public static class TextureHelper
    {
        /// <summary>
        /// Nulling the reference makes repeated calls harmless.
        /// </summary>
        public static void DisposeTexture(ref Texture texture)
        {
            if (texture == null)
                return;
            
            texture.Dispose();
            texture = null;
        }

        /// <summary>
        /// Adapts a void creator to the Func overload, treating it as always successful.
        /// </summary>
        public static void CreateTextureIfRequired(ref Texture texture, Action createFc)
        {
            CreateTextureIfRequired(ref texture, () =>
            {
                createFc();
                return true;
            });
        }
        public static bool CreateTextureIfRequired(ref Texture texture, Func<bool> createFc)
        {
            // A valid texture is reused. An existing but invalid one is disposed before the
            // creator runs.
            if (texture != null && texture.IsValid) return true;
            if (texture != null)
                texture.Dispose();

            return createFc();
        }
        
        /// <summary>
        /// Shrinks rect by the margin and fails when it does not fit. An 800x600 rect with a margin
        /// of 10 gives position (10,10) and size 780x580.
        /// </summary>
        public static bool LayoutAndCreateTextureVisual(Thickness margin, Rect rect, FrameworkElement element, ref Texture texture)
        {
            if (element == null)
                return false;

            Rect positionRect = rect;
            positionRect.X += margin.Left;
            positionRect.Y += margin.Top;
            if (positionRect.Width < margin.Left + margin.Right)
                return false;
            positionRect.Width -= margin.Left + margin.Right;
            if (positionRect.Height < margin.Top + margin.Bottom)
                return false;
            positionRect.Height -= margin.Top + margin.Bottom;

            Size oldSize = new Size(element.ActualWidth, element.ActualHeight);
            LayoutTextureVisual(positionRect.Size, element);
            // A new texture is created only when there is none or the element's laid-out size
            // changed. The +1 covers truncating fractional sizes to int.
            if (texture == null || Math.Abs(oldSize.Width - element.ActualWidth) > double.Epsilon || Math.Abs(oldSize.Height - element.ActualHeight) > double.Epsilon)
            {
                DisposeTexture(ref texture);
                texture = new Texture((int)element.ActualWidth + 1, (int)element.ActualHeight + 1, element);
            }
            return texture.IsValid;
        }

        private static void LayoutTextureVisual(Size maxSize, FrameworkElement element)
        {
            // The second Measure runs after MaxWidth and MaxHeight are set, so DesiredSize
            // respects the cap. Arrange then places the element at the origin, capped to maxSize.
            element.UpdateLayout();
            element.Measure(maxSize);
            element.MaxWidth = maxSize.Width;
            element.MaxHeight = maxSize.Height;
            element.Measure(maxSize);
            Rect elementRect = new Rect(0, 0,
                                        Math.Min(maxSize.Width, element.DesiredSize.Width),
                                        Math.Min(maxSize.Height, element.DesiredSize.Height));
            element.Arrange(elementRect);
        }
    }


    #region Void area managment
    ///<summary>
    /// Message to display in void mode
    ///</summary>
    public partial class VoidMessage : IDisplayError
    {
        public VoidMessage()
        {
            // Builds the element tree declared in this partial class's markup, which includes
            // messageTextBox.
            InitializeComponent();
        }

        public VoidMessage(string message) : this()
        {
            SetErrorText(message);
        }

        public void SetErrorText(string text)
        {
            // Before the markup has supplied the text box the text is dropped, so SetErrorText
            // must be called again later.
            if (messageTextBox != null)
            {
                messageTextBox.Text = text;
            }
        }


        #region Implementation of IDisplayError

        /// <summary>
        /// Exposes the element's own laid-out height so that PaintMessage can centre the message.
        /// </summary>
        double IDisplayError.ActualHeight
        {
            get
            {
                return ActualHeight;
            }
        }

        double IDisplayError.ActualWidth
        {
            get
            {
                return ActualWidth;
            }
        }

        #endregion
    }
    #endregion
}
