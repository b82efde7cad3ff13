/*
 * Turns each image update from the processing controller into a list of display-ready bitmap
 * tiles. OnImageChanged checks the event arguments, then either rebuilds the tiles through
 * UpdateTiles or empties the list. The tile list is only changed on the dispatcher thread, and
 * TilesChanged is raised after either path. TilesChanging is passed through as soon as the
 * controller reports that an image change is starting. The controller subscriptions are made in
 * the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Solvanex.Interfaces.Image.Metadata;
using Solvanex.Preview.Interfaces;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Processing;
using Solvanex.Viewer.Interfaces.TileGrid;
using PelveNex.CorrectionEngine.Image.Extensions;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Image;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.TileGrid
{
	public class ImageTileProvider : ITileProvider, IDisposable
	{
		public event ValueChangedHandler TilesChanging;
		public event ValueChangedHandler<ImageKind> TilesChanged;

		public Guid ImageId { get; private set; }

		public IEnumerable<ITile> Tiles => tiles;

		public Rect ValidArea { get; private set; }
		
		/// <summary>
		/// Subscribes immediately, so image events can arrive as soon as construction finishes.
		/// </summary>
		public ImageTileProvider([NotNull] IProcessingController processingController, [NotNull] IDispatcherHelper dispatcher)
		{
			tiles = new List<ITile>();
			this.processingController = processingController;
			this.dispatcher = dispatcher;
			RegisterEvents();
		}

		/// <summary>
		/// Unhooks from the controller so it no longer calls into this instance, then drops the
		/// tiles.
		/// </summary>
		public void Dispose()
		{
			UnregisterEvents();
			tiles.Clear();
		}

		/// <summary>
		/// The region arrives in full-resolution pixels and is divided by 2^requestedScale to
		/// select patches at that pyramid level. For example, requestedScale 2 gives scaling 4, and
		/// a region X of 1000 becomes 250; the integer division truncates. Each patch's full-image
		/// position is multiplied by the display zoom, so the tile rectangles are in display units.
		/// </summary>
		private void UpdateTiles(uint requestedScale, double zoomLevelX, double zoomLevelY, IRegion region, IImage image)
		{
			int scaling = (int)Math.Pow(2, requestedScale);

			var scaledRegionRect = region.GetRect(0);
			var scaledRegion = new System.Drawing.Rectangle(
				scaledRegionRect.X / scaling,
				scaledRegionRect.Y / scaling,
				scaledRegionRect.Width / scaling,
				scaledRegionRect.Height / scaling);

			using (var imagePatchGrid = new ImagePatchGrid(image, scaledRegion, TileConstants.DefaultTileSideSize))
			{
				// Patches with ContentId -1 or IsValid false get no tile.
				var imagePatches = imagePatchGrid.Patches.Where(p => p.ContentId != -1 && p.IsValid).ToArray();
				// WriteableBitmap must be created on the dispatcher thread. Freeze lets WPF render
				// the bitmap without further cross-thread access. The list is cleared and refilled
				// on the dispatcher, where it is also read.
				dispatcher.DispatchSync(() =>
				{
					tiles.Clear();
					foreach (var tile in imagePatches)
					{
						var tilePos = tile.PositionInFullImage;

						var wpfImage = new WriteableBitmap(tile.SideSize, tile.SideSize, 96, 96, PixelFormats.Bgra32, null);
						var carrier = wpfImage.CreatePixelData(0, 0, (uint)tile.SideSize, (uint)tile.SideSize);

						tile.CopyToPixelData(carrier);

						wpfImage.Freeze();

						// With zoomLevelX 0.5, a 256-pixel tile at full-image X 1024 is placed at
						// 512 and is 128 wide.
						var tileRect = new Rect(tilePos.X * zoomLevelX, tilePos.Y * zoomLevelY, tile.SideSize * zoomLevelX, tile.SideSize * zoomLevelY);
						tiles.Add(new ImageTile(tileRect, wpfImage));
					}

					// ValidArea covers the whole image at display zoom, not only the tiled region.
					ValidArea = new Rect(0, 0, (image.Width) * zoomLevelX, (image.Height) * zoomLevelY);
				}, DispatcherPriority.Normal);
			}
		}

		private void RegisterEvents()
		{
			processingController.ImageChanging += OnImageChanging;
			processingController.ImageChanged += OnImageChanged;
		}

		private void UnregisterEvents()
		{
			processingController.ImageChanging -= OnImageChanging;
			processingController.ImageChanged -= OnImageChanged;
		}

		private void OnImageChanging()
		{
			TilesChanging.Raise();
		}

		/// <summary>
		/// ImageId is updated before the arguments are checked, so it changes even when the tiles
		/// are only cleared. Tiles are rebuilt only for a non-empty region, a non-null image and
		/// positive display scales on both axes; any other case leaves an empty list. TilesChanged
		/// always reports AsShot as the old kind and e.ImageKind as the new one.
		/// </summary>
		private void OnImageChanged(ICorrectedImage correctedImage, ImageChangedEventArgs e, EngineException exception)
		{
			ImageId = GetImageId(correctedImage);

			if (!e.IsEmpty && e.Region != null && !e.Region.IsEmpty && e.Image != null && e.DisplayScaleX > 0 && e.DisplayScaleY > 0)
			{
				UpdateTiles(e.RequestedScale, e.DisplayScaleX, e.DisplayScaleY, e.Region, e.Image);
			}
			else
			{
				// Clearing also goes through the dispatcher, because that is the only thread that
				// touches the list.
				dispatcher.DispatchSync(() => tiles.Clear(), DispatcherPriority.Normal);
			}

			TilesChanged.Raise(ImageKind.AsShot, e.ImageKind);
		}

		/// <summary>
		/// Returns Guid.Empty when there is no image or it carries no IItemGuid metadata.
		/// </summary>
		private Guid GetImageId(ICorrectedImage image)
		{
			return image?.GetMetadata<IItemGuid>()?.Guid ?? Guid.Empty;
		}
		
		private readonly IDispatcherHelper dispatcher;
		private readonly IProcessingController processingController;
		private readonly IList<ITile> tiles;
	}
}
