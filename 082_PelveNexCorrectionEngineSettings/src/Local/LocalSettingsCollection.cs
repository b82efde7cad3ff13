/*
 * A list-backed collection of LocalSettings that keeps insertion order and silently ignores adding
 * an item it already holds.
 */
using System.Collections;
using System.Collections.Generic;

namespace PelveNex.CorrectionEngine.Settings.Local
{
    public class LocalSettingsCollection : ICollection<LocalSettings>
    {
        private readonly List<LocalSettings> localSettingsCollection = new List<LocalSettings>();

        /// <summary>
        /// The duplicate test uses List.Contains, a linear scan with default equality.
        /// LocalSettings defines no Equals, so two distinct instances with the same mask and
        /// settings are both kept.
        /// </summary>
        public void Add(LocalSettings localSettings)
        {
            if (!localSettingsCollection.Contains(localSettings))
            {
                localSettingsCollection.Add(localSettings);
            }
        }

        public bool Remove(LocalSettings localSettings)
        {
            return localSettingsCollection.Remove(localSettings);
        }

        public void Clear()
        {
            localSettingsCollection.Clear();
        }

        public bool Contains(LocalSettings item)
        {
            return localSettingsCollection.Contains(item);
        }

        /// <summary>
        /// The default index copies to the start of the array; List.CopyTo throws when the array is
        /// too small.
        /// </summary>
        public void CopyTo(LocalSettings[] array, int arrayIndex = 0)
        {
            localSettingsCollection.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return localSettingsCollection.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Changing the collection while this enumerator is in use makes the next MoveNext throw,
        /// as List enumerators do.
        /// </summary>
        public IEnumerator<LocalSettings> GetEnumerator()
        {
            return localSettingsCollection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
