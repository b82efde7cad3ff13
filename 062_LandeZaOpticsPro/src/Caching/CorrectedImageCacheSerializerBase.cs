namespace LandeZa.OpticsPro.Caching
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using CSharpTest.Net.Serialization;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using PelveNex.Caching.Interfaces;
    using PelveNex.Logger.Extension;
    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// Serializer of the persistent caches of corrected images: the key is the item id, the value
    /// the fields common to every cached image (written by the derived SerializeValue in the order
    /// DeserializeValue reads them), and the image itself is a file named after the key in the
    /// cache folder.
    /// </summary>
    internal abstract class CorrectedImageCacheSerializerBase<T> : ICacheSerializer<Guid, T>
        where T : ICachedCorrectedImage
    {
        private const string ImageFileExtension = ".jpg";

        private readonly string path;

        protected CorrectedImageCacheSerializerBase([NotNull] string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Stored with entries; an entry written with another version is not read back.
        /// </summary>
        public abstract ushort Version { get; }

        public void SerializeKey(Guid key, Stream outStream)
        {
            PrimitiveSerializer.Guid.WriteTo(key, outStream);
        }

        public Guid DeserializeKey(Stream inStream)
        {
            return PrimitiveSerializer.Guid.ReadFrom(inStream);
        }

        public abstract void SerializeValue(Guid key, T value, Stream stream);

        /// <summary>
        /// Reads the common fields (memory size, file size, source size, source id, source date,
        /// settings hash, rotation, module id); the image file is the one named after the key.
        /// </summary>
        public virtual T DeserializeValue(Guid key, Stream stream)
        {
            ulong cachedImageMemorySize = PrimitiveSerializer.UInt64.ReadFrom(stream);
            ulong cachedImageFileSize = PrimitiveSerializer.UInt64.ReadFrom(stream);
            ulong sourceSize = PrimitiveSerializer.UInt64.ReadFrom(stream);
            Guid sourceId = PrimitiveSerializer.Guid.ReadFrom(stream);
            DateTime sourceModificationDate = PrimitiveSerializer.DateTime.ReadFrom(stream);
            long settingsHash = PrimitiveSerializer.Int64.ReadFrom(stream);
            var rotation = (ImageRotation)PrimitiveSerializer.UInt32.ReadFrom(stream);
            string cafId = PrimitiveSerializer.String.ReadFrom(stream);

            return this.CreateCachedItem(this.GetPath(key), cachedImageMemorySize, cachedImageFileSize, sourceSize, sourceId, sourceModificationDate, settingsHash, rotation, cafId);
        }

        /// <summary>
        /// Deletes the image file of a removed entry.
        /// </summary>
        public void DeleteValue(Guid key, ICacheItem<Guid, T> value)
        {
            this.DeleteFile(this.GetPath(key));
        }

        /// <summary>
        /// Deletes the image files of the folder that no remaining entry owns.
        /// </summary>
        public void CleanUp(IEnumerable<ICacheItem<Guid, T>> existingItems)
        {
            if (!Directory.Exists(this.path))
            {
                return;
            }

            var kept = new HashSet<string>(existingItems.Select(item => this.GetPath(item.Key)), StringComparer.OrdinalIgnoreCase);
            foreach (string file in Directory.GetFiles(this.path, "*" + ImageFileExtension))
            {
                if (!kept.Contains(file))
                {
                    this.DeleteFile(file);
                }
            }
        }

        /// <summary>
        /// The image file of the entry with this key.
        /// </summary>
        internal string GetPath(Guid key)
        {
            return Path.Combine(this.path, key.ToString() + ImageFileExtension);
        }

        protected abstract T CreateCachedItem(string path, ulong cachedImageMemorySize, ulong cachedImageFileSize, ulong sourceSize, Guid sourceId, DateTime sourceModificationDate, long settingsHash, ImageRotation rotation, string cafId);

        private void DeleteFile(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                Log.Helper.Caching().Warn(ex, "Unable to delete cached image '{0}'", file);
            }
        }
    }
}
