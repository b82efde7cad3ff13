namespace LandeZa.OpticsPro.Caching
{
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using PelveNex.CorrectionEngine.Image;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.Logger.Extension;
    using System;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Cached item for ients of the ThumbnailCache factories.
    /// It will keep trace of a BitmapImage as a thumbnail from the Braw source.
    /// </summary>
    public class CachedThumbnail : CachedCorrectedImageBase, ICachedCorrectedImage
    {
        private BitmapSource bitmap;

        public CachedThumbnail(string path, ulong cachedImageMemorySize, ulong cachedImageFileSize, ulong sourceSize, Guid sourceId, DateTime sourceModificationDate, long settingsHash, ImageRotation rotation, string cafId)
            : base(path, cachedImageMemorySize, cachedImageFileSize, sourceSize, sourceId, sourceModificationDate, settingsHash, rotation, cafId)
        {
        }

        #region Images

        public ThumbnailType Type
        {
            get;
            internal set;
        }

        /// <remarks>
        /// This internal setter should only be used to set the bitmap as a new one in some cases.
        /// It must be used with care.
        /// For example instead of correcting explicitly a Bitmap and setting it as a new one here.
        /// </remarks>
        public BitmapSource Bitmap
        {
            get 
            {
                lock (ImageLock)
                {
                    return bitmap;    
                }
            }

            // The setter does not take ImageLock, unlike the getter.
            internal set
            {
                bitmap = value;

                if (bitmap != null)
                {
                    // The size is computed from whole bytes per pixel, so formats below 8 bits per
                    // pixel count as 0. Example: 1920x1080 at 32 bpp gives 8,294,400 bytes.
                    CachedImageMemorySize = (ulong)(Bitmap.Width * Bitmap.Height * (Bitmap.Format.BitsPerPixel / 8));   
                }
            }
        }

        public override void LoadBitmap()
        {
            IImage image = null;

            try
            {
                // ImageIO is shared, so loads are serialized on its instance.
                lock (ImageIO.Instance)
                {
                    image = ImageIO.Instance.LoadFullImage(Path, FileFormat.FileFormatUnknown, LoadImageOptions.AllFalse);
                }

                var bitmapSource = image.ToBitmapSource();

                // Frozen so WPF can use the bitmap from threads other than the one that loaded it.
                bitmapSource.Freeze();
                this.Bitmap = bitmapSource;
            }
            catch (Exception ex)
            {
                // On failure Bitmap stays as it was, so IsImageLoaded reports false if it was
                // never set.
                Log.Helper.Caching().Warn(ex, "Unable to load preview for image: '{0}'", this.Path);
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }


        /// <summary>
        /// The bitmap is replaced by a copy with the display profile applied; the setter recomputes
        /// its memory size.
        /// </summary>
        protected override void DoApplyDisplayIcc()
        {
            this.Bitmap = IccService.ApplyDisplayIccToBitmap(this.Bitmap, ColorContext);
        }
        #endregion

        /// <summary>
        /// CachedThumbnail is the base of cached corrected image.
        /// We may have a IImage with all data unloaded, because not needing it after a LandeZa file open.
        /// </summary>
        protected internal override bool IsImageLoaded
        {
            get
            {
                return this.Bitmap != null;
            }
        }

        /// <summary>
        /// Flags, so one thumbnail can combine several types.
        /// </summary>
        [Flags]
        public enum ThumbnailType
        {
            Nothing = 0x0,
            Source = 0x1,
            NoCorrection = 0x2,
            Corrected = 0x4,
        }
    }
}
