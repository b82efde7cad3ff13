/*
 * Turns preview cache entries into stream records plus a JPEG file per key, and back.
 * SerializeValue saves the in-memory preview to the file that GetPath names for the key, then
 * writes the common fields and the preview-only fields. DeserializeValue lets the base class read
 * the common fields and build a CachedPreview, then reads the appended fields in the same order.
 */
namespace LandeZa.OpticsPro.Caching
{
    using System;
    using System.IO;
    using CSharpTest.Net.Serialization;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using PelveNex.CorrectionEngine.Image;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// A serializer for the <see cref="CachedPreview"/> entries of the CorrectedPreviewCache.
    /// </summary>
    internal class PreviewCacheSerializer : CorrectedImageCacheSerializerBase<IPreviewCachedImage>
    {
        /// <summary>
        /// Raise this whenever the field layout of SerializeValue changes, so entries written in
        /// the old layout are not read with the new one.
        /// </summary>
        private const ushort CurrentVersion = 1;

        internal PreviewCacheSerializer([NotNull] string path)
            : base(path)
        {
        }

        /// <summary>
        /// The preview file is written first so the file size recorded below is the size just
        /// saved; the field order is the base DeserializeValue's, with the scale and the image size
        /// appended.
        /// </summary>
        public override void SerializeValue(Guid key, IPreviewCachedImage value, Stream stream)
        {
            if (value.Bitmap != null)
            {
                // With no image in memory, such as a preview read back but not yet loaded, the
                // file is not rewritten and the file size already recorded is written again.
                value.CachedImageFileSize = this.SerializeBitmap(key, value.Bitmap);
            }

            PrimitiveSerializer.UInt64.WriteTo(value.CachedImageMemorySize, stream);
            PrimitiveSerializer.UInt64.WriteTo(value.CachedImageFileSize, stream);
            PrimitiveSerializer.UInt64.WriteTo(value.SourceSize, stream);
            PrimitiveSerializer.Guid.WriteTo(value.SourceId, stream);
            PrimitiveSerializer.DateTime.WriteTo(value.SourceModificationDate, stream);
            PrimitiveSerializer.Int64.WriteTo(value.SettingsHash, stream);
            PrimitiveSerializer.UInt32.WriteTo((uint)value.Rotation, stream);
            PrimitiveSerializer.String.WriteTo(value.CafId, stream);
            PrimitiveSerializer.UInt32.WriteTo(value.Scale, stream);
            // Width and height go out as unsigned values and are cast back to int in
            // DeserializeValue.
            PrimitiveSerializer.UInt32.WriteTo((uint)value.CachedImageSize.Width, stream);
            PrimitiveSerializer.UInt32.WriteTo((uint)value.CachedImageSize.Height, stream);
        }

        /// <summary>
        /// A deserialized preview carries no image in memory: LoadBitmap reads its file.
        /// </summary>
        public override IPreviewCachedImage DeserializeValue(Guid key, Stream stream)
        {
            IPreviewCachedImage cachedPreview = base.DeserializeValue(key, stream);

            // Setting null leaves CachedImageMemorySize unchanged, so the memory size read from
            // the stream is kept.
            cachedPreview.Bitmap = null;
            cachedPreview.Scale = PrimitiveSerializer.UInt32.ReadFrom(stream);
            int width = (int)PrimitiveSerializer.UInt32.ReadFrom(stream);
            int height = (int)PrimitiveSerializer.UInt32.ReadFrom(stream);
            cachedPreview.CachedImageSize = new System.Drawing.Size(width, height);

            return cachedPreview;
        }

        public override ushort Version
        {
            get { return CurrentVersion; }
        }

        internal ulong SerializeBitmap(Guid key, IImage bitmap)
        {
            string path = this.GetPath(key);
            // The cache folder may not exist before the first save; CreateDirectory does nothing
            // if it does.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            // JPEG matches the ".jpg" name from GetPath and the format LoadBitmap reads.
            bitmap.Save(path, FileFormat.FileFormatJPEG, new SaveImageOptions { JPEGQuality = 95u, SaveExif = false });
            // The size is taken from the saved file, so it reflects the actual JPEG compression.
            return (ulong)new FileInfo(path).Length;
        }

        protected override IPreviewCachedImage CreateCachedItem(string path, ulong cachedImageMemorySize, ulong cachedImageFileSize, ulong sourceSize, Guid sourceId, DateTime sourceModificationDate, long settingsHash, ImageRotation rotation, string cafId)
        {
            // The preview is built without an image in memory.
            return new CachedPreview(path, cachedImageMemorySize, cachedImageFileSize, sourceSize, sourceId, sourceModificationDate, settingsHash, rotation, cafId);
        }
    }
}
