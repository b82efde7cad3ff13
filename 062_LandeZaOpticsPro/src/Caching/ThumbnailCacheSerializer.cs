/*
 * Stores thumbnails in a persistent cache as a small metadata record plus a separate JPEG file
 * located through the item key. SerializeValue first writes the bitmap, if there is one, so that
 * the recorded file size is current. It then writes the metadata fields in a fixed order.
 * DeserializeValue reads them back through the base class and then reads the thumbnail type, which
 * is written last. It leaves Bitmap null, so the image itself is not loaded here.
 */
using System;
using System.IO;
using CSharpTest.Net.Serialization;

namespace LandeZa.OpticsPro.Caching
{
    using System.Windows.Media.Imaging;
    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// A serializer for <see cref="CachedThumbnail"/> objects.
    /// </summary>
    internal class ThumbnailCacheSerializer : CorrectedImageCacheSerializerBase<CachedThumbnail>
    {
        #region Constants

        private const ushort CurrentVersion = 1;

        #endregion

        #region Constructors

        internal ThumbnailCacheSerializer([NotNull] string path)
            : base(path)
        {
        }

        #endregion

        #region ISerializer<CachedThumbnail> Members

        public override void SerializeValue(Guid key, CachedThumbnail value, Stream stream)
        {
            if (value.Bitmap != null)
            {
                // The file size field is overwritten with the number of bytes actually written, so
                // the record matches the JPEG on disk.
                value.CachedImageFileSize = SerializeBitmap(key, value.Bitmap);
            }

            PrimitiveSerializer.UInt64.WriteTo(value.CachedImageMemorySize, stream);
            PrimitiveSerializer.UInt64.WriteTo(value.CachedImageFileSize, stream);
            PrimitiveSerializer.UInt64.WriteTo(value.SourceSize, stream);
            PrimitiveSerializer.Guid.WriteTo(value.SourceId, stream);
            PrimitiveSerializer.DateTime.WriteTo(value.SourceModificationDate, stream);
            PrimitiveSerializer.Int64.WriteTo(value.SettingsHash, stream);
            PrimitiveSerializer.UInt32.WriteTo((uint)value.Rotation, stream);
            PrimitiveSerializer.String.WriteTo(value.CafId, stream);
            // Type must stay the final field, because DeserializeValue reads it after the base
            // fields. Reordering the writes would break reading of existing cache records.
            PrimitiveSerializer.UInt32.WriteTo((uint)value.Type, stream);
        }

        public override CachedThumbnail DeserializeValue(Guid key, Stream stream)
        {
            CachedThumbnail cachedThumbnail = base.DeserializeValue(key, stream);

            // The image is not decoded here; Bitmap is cleared and the item keeps only its stored
            // details.
            cachedThumbnail.Bitmap = null;
            cachedThumbnail.Type = (CachedThumbnail.ThumbnailType)PrimitiveSerializer.UInt32.ReadFrom(stream);

            return cachedThumbnail;
        }

        #endregion

        internal ulong SerializeBitmap(Guid key, BitmapSource bitmap)
        {
            string path = this.GetPath(key);
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            // FileMode.Create truncates an existing file, so serializing the same key again
            // replaces its thumbnail.
            using (FileStream output = new FileStream(path, FileMode.Create))
            {
                BitmapMetadata metadata = new BitmapMetadata("jpg");
                metadata.SetQuery("/app1/ifd/exif/subifd:{uint=40961}", 2);

                BitmapFrame frame = BitmapFrame.Create(bitmap);
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                // JPEG quality on the encoder's 1 to 100 scale.
                encoder.QualityLevel = 90;
                encoder.Frames.Add(BitmapFrame.Create(frame, frame.Thumbnail, metadata, frame.ColorContexts));
                encoder.Save(output);

                // The stream starts empty, so its position after Save equals the file length in
                // bytes.
                return (ulong)output.Position;
            }
        }

        #region CorrectedImageCacheSerializerBase<CachedThumbnail> Members

        protected override CachedThumbnail CreateCachedItem(string path, ulong cachedImageMemorySize, ulong cachedImageFileSize, ulong sourceSize, Guid sourceId, DateTime sourceModificationDate, long settingsHash, LandeZa.OpticsPro.Interfaces.ImageRotation rotation, string cafId)
        {
            return new CachedThumbnail(path, cachedImageMemorySize, cachedImageFileSize, sourceSize, sourceId, sourceModificationDate, settingsHash, rotation, cafId);
        }

        public override ushort Version
        {
            get { return CurrentVersion; }
        }

        #endregion
    }

}
