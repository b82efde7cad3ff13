/*
 * Dims the parts of the displayed image that lie outside the crop rectangle while cropping is
 * being edited. Both public TryDrawOverlay overloads check their arguments and pass to
 * InternalTryDrawOverlay. It takes the controller from the customize context and gets a cached
 * CropViewModel through GetCropViewModel. It takes the crop rectangle from the caller or from the
 * view model, and TryGetCropArea turns image and crop corners into whole-pixel screen coordinates.
 * Four clipped bands are then drawn around the crop. The cached view model is rebuilt when the
 * controller changes and cleaned up in Dispose.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Crop.ViewModel;
using LandeZa.OpticsPro.CorrectionEngine;
using Solvanex.Correction.Crop.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.Viewing.Display;
using System.Drawing;
using System.Windows.Media;

namespace Solvanex.Correction.Crop.PreviewTools
{
	/// <summary>
	/// Draw the crop rectangle outside of the crop area.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class CropOverlayHelper : ICropOverlayHelper, IDisposable
	{
		private readonly ICustomizeContextService customizeContextService;

		private readonly ICropRatioProvider cropRatioProvider;

		private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;

		private readonly IPreviewTool previewTool;

		/// <summary>
		/// Controller the cached view model was built for; GetCropViewModel compares it by
		/// reference to decide whether to rebuild.
		/// </summary>
		private CorrectionSettingsController lastController;

		private CropViewModel cropViewModel;

		/// <summary>
		/// Black with alpha 0x7F, about half opacity, so the cropped-out area stays visible but
		/// dimmed.
		/// </summary>
		private static readonly System.Windows.Media.Color OverlayColor = System.Windows.Media.Color.FromArgb(0x7F, 0x00, 0x00, 0x00);

		[ImportingConstructor]
		public CropOverlayHelper(ICustomizeContextService customizeContextService, 
				ICropRatioProvider cropRatioProvider, 
				IPreviewToolViewModelFactory previewToolViewModelFactory, 
				[Import("CropPreviewTool")] IPreviewTool cropPreviewTool)
		{
			if (customizeContextService == null)
			{
				throw new ArgumentNullException("customizeContextService");
			}

			if (cropRatioProvider == null)
			{
				throw new ArgumentNullException("cropRatioProvider");
			}

			if (previewToolViewModelFactory == null)
			{
				throw new ArgumentNullException("previewToolViewModelFactory");
			}

			this.customizeContextService = customizeContextService;
			this.cropRatioProvider = cropRatioProvider;
			this.previewToolViewModelFactory = previewToolViewModelFactory;
			previewTool = cropPreviewTool;
		}

		public void Dispose()
		{
			// Clearing the field means a later draw call builds a fresh view model through
			// GetCropViewModel.
			if (cropViewModel != null)
			{
				cropViewModel.Cleanup();
				cropViewModel = null;
			}
		}

		public bool TryDrawOverlay(DisplayArea area, object connection)
		{
			if (area == null)
			{
				throw new ArgumentNullException("area");
			}

			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			// Null tells InternalTryDrawOverlay to read the crop rectangle from the view model.
			return InternalTryDrawOverlay(area, connection, null);
		}

		public bool TryDrawOverlay(DisplayArea area, object connection, Rect cropRect)
		{
			if (area == null)
			{
				throw new ArgumentNullException("area");
			}

			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			// The caller's rectangle replaces the view model's one, but the view model must still
			// report Active for anything to be drawn.
			return InternalTryDrawOverlay(area, connection, cropRect);
		}

		private bool InternalTryDrawOverlay(DisplayArea area, object connection, Rect? cropRect)
		{
			// A controller of another type makes this cast throw; a missing context or controller
			// returns false and nothing is drawn.
			var correctionSettingsController = (CorrectionSettingsController)customizeContextService.Context?.Controller;
			if (correctionSettingsController == null)
			{
				return false;
			}

			// Fetched before the rectangle check because both the fallback rectangle and the
			// Active test below need it.
			var viewModel = GetCropViewModel(correctionSettingsController);
			if (cropRect == null)
			{
				var rect = viewModel.CropRectangle;
				// The rectangle is in fractions of the image size, as TryGetCropArea multiplies it
				// by the image size. An empty RectangleF becomes Rect.Empty so the check below
				// returns false.
				cropRect = (rect != RectangleF.Empty) ? new Rect(rect.X, rect.Y, rect.Width, rect.Height) : Rect.Empty;
			}

			// Crop area only needs to be shown during editing
			if (area.BlinkAsShot || !viewModel.Active || cropRect.Value.IsEmpty)
			{
				return false;
			}

			Vector2D imageTopLeft = new Vector2D();
			Vector2D imageBottomRight = new Vector2D();
			Vector2D cropTopLeft = new Vector2D();
			Vector2D cropBottomRight = new Vector2D();
			Rect2D clipRect;

			if (!TryGetCropArea(area, cropRect.Value, ref imageTopLeft, ref imageBottomRight, ref cropTopLeft, ref cropBottomRight, out clipRect))
			{
				return false;
			}

			var drawingConnection = (Connection)connection;
			Transform2D transform = new Transform2D();

			// Draw top rectangle
			{
				Rect2D rect = new Rect2D(clipRect);
				rect.Position.x = imageTopLeft.x;
				rect.Position.y = imageTopLeft.y;
				// Image corners are inclusive pixel positions, hence the +1: an image from x 10 to
				// 109 gives a width of 100. The height stops on the row just above the first crop
				// row.
				rect.Size.x = imageBottomRight.x - imageTopLeft.x + 1;
				rect.Size.y = cropTopLeft.y - imageTopLeft.y;

				// A band of zero size is skipped, as when the crop touches that image edge.
				if (MathHelper.IsDifferentThan(rect.Size.x, 0) && MathHelper.IsDifferentThan(rect.Size.y, 0))
				{
					drawingConnection.DrawRectClipped(rect, OverlayColor, transform, clipRect);
				}
			}

			// Draw bottom rectangle
			{
				Rect2D rect = new Rect2D(clipRect);
				rect.Position.x = imageTopLeft.x;
				// Starts on the row after the last crop row and runs down to the last image row.
				rect.Position.y = cropBottomRight.y + 1;
				rect.Size.x = imageBottomRight.x - imageTopLeft.x + 1;
				rect.Size.y = imageBottomRight.y - cropBottomRight.y;

				if (MathHelper.IsDifferentThan(rect.Size.x, 0) && MathHelper.IsDifferentThan(rect.Size.y, 0))
				{
					drawingConnection.DrawRectClipped(rect, OverlayColor, transform, clipRect);
				}
			}

			// Draw left rectangle
			{
				Rect2D rect = new Rect2D(clipRect);
				rect.Position.x = imageTopLeft.x;
				// The left and right bands span only the crop rows, so they never overlap the top
				// and bottom bands and no corner is darkened twice.
				rect.Position.y = cropTopLeft.y;
				rect.Size.x = cropTopLeft.x - imageTopLeft.x;
				rect.Size.y = cropBottomRight.y - cropTopLeft.y + 1;

				if (MathHelper.IsDifferentThan(rect.Size.x, 0) && MathHelper.IsDifferentThan(rect.Size.y, 0))
				{
					drawingConnection.DrawRectClipped(rect, OverlayColor, transform, clipRect);
				}
			}

			// Draw right rectangle
			{
				Rect2D rect = new Rect2D(clipRect);
				rect.Position.x = cropBottomRight.x + 1;
				rect.Position.y = cropTopLeft.y;
				rect.Size.x = imageBottomRight.x - cropBottomRight.x;
				rect.Size.y = cropBottomRight.y - cropTopLeft.y + 1;

				if (MathHelper.IsDifferentThan(rect.Size.x, 0) && MathHelper.IsDifferentThan(rect.Size.y, 0))
				{
					drawingConnection.DrawRectClipped(rect, OverlayColor, transform, clipRect);
				}
			}

			// True even if some or all bands were skipped for being zero size.
			return true;
		}

		private CropViewModel GetCropViewModel(CorrectionSettingsController controller)
		{
			// A different controller reference discards the old view model, cleaning it up before
			// the new one replaces it.
			if (cropViewModel == null || controller != lastController)
			{
				if (cropViewModel != null)
				{
					cropViewModel.Cleanup();
				}

				cropViewModel = new CropViewModel(controller, cropRatioProvider, previewToolViewModelFactory, previewTool);
				lastController = controller;
			}
			return cropViewModel;
		}

		private bool TryGetCropArea(DisplayArea area, Rect cropRect, 
				ref Vector2D imageTopLeft, ref Vector2D imageBottomRight, 
				ref Vector2D cropTopLeft, ref Vector2D cropBottomRight, 
				out Rect2D clipRect)
		{
			clipRect = null;

			// No crop settings, we're done
			if (cropRect.IsEmpty)
			{
				return false;
			}

			var imageSize = area.ZoomManager.ImageSize;
			// Scales the fractional crop to image pixels: (0.25, 0.5, 0.5, 0.25) on a 400 by 200
			// image gives (100, 100, 200, 50).
			Rect bounds = new Rect(cropRect.X * imageSize.Width, cropRect.Y * imageSize.Height, cropRect.Width * imageSize.Width, cropRect.Height * imageSize.Height);
			Vector2D[] points = new[]
								{
									new Vector2D(bounds.TopLeft),
									new Vector2D(bounds.TopRight),
									new Vector2D(bounds.BottomRight),
									new Vector2D(bounds.BottomLeft),
								};
			Vector2D[] destPoints = new Vector2D[points.Length];

			var rect = area.DisplayRect;
			clipRect = new Rect2D((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);

			for( int i =0; i < points.Length; ++i ) 
			{
				Vector2D spt = new Vector2D();
				// ImageToScreen gives positions relative to the display area; adding the clip
				// position moves them into the same space as clipRect.
				area.ZoomManager.ImageToScreen( points[i], ref spt );
				destPoints[i] = new Vector2D( spt.x + clipRect.Position.x, spt.y + clipRect.Position.y );
			}

			// Only the top-left and bottom-right corners are used, with min and max so the result
			// stays ordered even if the mapping flips an axis. Ceiling on the start and Floor on
			// the end shrink the box to whole pixels, so 10.3 to 50.7 becomes 11 to 50.
			cropTopLeft.x = (float)Math.Ceiling(Math.Min(destPoints[0].x, destPoints[2].x));
			cropTopLeft.y = (float)Math.Ceiling(Math.Min(destPoints[0].y, destPoints[2].y));
			cropBottomRight.x = (float)Math.Floor(Math.Max(destPoints[0].x, destPoints[2].x));
			cropBottomRight.y = (float)Math.Floor(Math.Max(destPoints[0].y, destPoints[2].y));

			Vector2D imageTopLeft0 = new Vector2D();
			// The image origin and its far corner at the full image size are mapped the same way
			// as the crop corners.
			area.ZoomManager.ImageToScreen(new Vector2D(0, 0), ref imageTopLeft0);
			imageTopLeft0 = new Vector2D(imageTopLeft0.x + clipRect.Position.x, imageTopLeft0.y + clipRect.Position.y);

			Vector2D imageBottomRight0 = new Vector2D();
			area.ZoomManager.ImageToScreen(new Vector2D((float)imageSize.Width, (float)imageSize.Height), ref imageBottomRight0);
			imageBottomRight0 = new Vector2D(imageBottomRight0.x + clipRect.Position.x, imageBottomRight0.y + clipRect.Position.y);

			// The same rounding gives the inclusive whole-pixel image bounds that the band sizes
			// rely on.
			imageTopLeft.x = (float)Math.Ceiling(Math.Min(imageTopLeft0.x, imageBottomRight0.x));
			imageTopLeft.y = (float)Math.Ceiling(Math.Min(imageTopLeft0.y, imageBottomRight0.y));
			imageBottomRight.x = (float)Math.Floor(Math.Max(imageTopLeft0.x, imageBottomRight0.x));
			imageBottomRight.y = (float)Math.Floor(Math.Max(imageTopLeft0.y, imageBottomRight0.y));

			return true;
		}
	}
}
