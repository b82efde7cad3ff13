/*
 * Provides Exif access through key objects, with indexer, typed, descriptive and raw-pointer
 * reads. It also provides XMP properties addressed by schema namespace and property name, which
 * can be loaded from and saved back into an IExif.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Metadata {
    using System;
    using System.Collections.Generic;

    public interface IExifKey {
        string Key { get; }
    }

    public interface IExif : IDisposable {
        uint Count { get; }
        IntPtr ExifData { get; }
        object this[IExifKey key] { get; set; }
        void Remove(IExifKey key);
        bool TryGetDescription(IExifKey key, out string value);
        bool TryGetValue<TValue>(IExifKey key, out TValue value);
        IEnumerable<IExifKey> GetAllKeys();
    }

    public interface IXmpMetadata : IDisposable
    {
        bool LoadFromExif(IExif exif);

        bool SaveToExif( IExif exif );

        bool TryGetProperty(string schemaNS, string propertyName, out object propertyValue);
        /// <summary>
        /// Only SetProperty takes a namespace prefix; reads, checks and deletes are addressed by
        /// namespace and name alone.
        /// </summary>
        bool SetProperty(string schemaNS, string prefix, string propertyName, object propertyValue);
        bool HasProperty(string schemaNS, string propertyName);
        bool DeleteProperty(string schemaNS, string propertyName);        
    }
}
