/*
 * Concurrent map from file paths to cached values, in which keys differing only in letter case or
 * slash direction share one entry. Each key goes through NormalizeKey before it reaches the
 * ConcurrentDictionary. The class is also that dictionary's comparer, so lookups ignore case under
 * invariant culture. The volume service is resolved once from the service locator, once per closed
 * generic type because the field is static.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PelveNex;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.DopCommon
{
    public class DopPathCache<T> : IEqualityComparer<string> where T : class
    {
        private readonly ConcurrentDictionary<string, T> internalCache;
        private readonly static IDopVolumeService VolumeService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<IDopVolumeService>();

        public DopPathCache()
        {            
            // Passing this makes Equals and GetHashCode below the dictionary's key comparer.
            this.internalCache = new ConcurrentDictionary<string, T>(this);
        }

        public T this[string key]
        {
            // Throws KeyNotFoundException from the dictionary when the normalized key is absent.
            get { return this.internalCache[NormalizeKey(key)]; }
            set
            {
                key = NormalizeKey(key);
                this.internalCache[key] = value;
            }
        }

        public void Add(string path, T item)
        {
            if (string.IsNullOrEmpty(path))
                return;

            path = NormalizeKey(path);

            this.internalCache[path] = item;
        }

        public bool TryRemove(string path, out T item)
        {
            item = null;
            
            if (string.IsNullOrEmpty(path))
                return true;

            path = NormalizeKey(path);

            return this.internalCache.TryRemove(path, out item);
        }

        public bool TryGetValue(string path, out T item)
        {
            item = null;
            
            if (string.IsNullOrEmpty(path))
                return true;

            path = NormalizeKey(path);

            return this.internalCache.TryGetValue(path, out item);
        }

        public void Clear()
        {
            this.internalCache.Clear();
        }

        public bool Equals(string x, string y)
        {
            return string.Compare(x, y, System.StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        public int GetHashCode(string obj)
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj);
        }

        private static string NormalizeKey(string path)
        {
            path = VolumeService.ReplaceVolumeWithSerial(path);
            // Applied after the volume replacement. Once backslashes become slashes,
            // '\Data\Img.jpg' and '/data/IMG.JPG' compare equal under the case-insensitive
            // comparer.
            path = path.Replace("\\", "/");                        
            
            return path;
        }
    }
}
