/*
 * Wraps a correction settings object and serves reads from a validated copy that is rebuilt
 * lazily. A change reported by the wrapped settings, or a call to InvalidateSettings, marks the
 * copy stale. The next read then clones the wrapped settings and runs the service's validation on
 * the clone for the given item and compatibility. Writes bypass the copy and go to the wrapped
 * settings under that object's write lock. The wrapped object's lock guards the original, while
 * this object's lock guards the stale flag and the copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Base;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    /// <summary>
    /// Adds validation on settings which are validated on-the-fly when reading them.
    /// See <see cref="ICorrectionSettingsService.ValidateSettings"/> for more details.
    /// </summary>
    public class ValidatedSettings : SyncLockBase, ICorrectionSettings, IDisposable
    {
        private readonly ICorrectionSettings settings;
        private readonly IDopItem dopItem;
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly ValidatorCompatibility compatibility;
        /// <summary>
        /// Starts true so the first read validates. It is set under this object's write lock and
        /// cleared only after validation finishes.
        /// </summary>
        private bool needsToValidate;
        /// <summary>
        /// The validated clone; null until the first read, and replaced on each revalidation.
        /// </summary>
        private ICorrectionSettings validatedSettings;

        public ValidatedSettings(
            [NotNull] IDopItem dopItem,
            [NotNull] ICorrectionSettings correctionSettings,
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            ValidatorCompatibility compatibility)
            : base(PelveNex.DataBinding.Helpers.Lock.LockType.ReaderWriterLockSlim)
        {
            needsToValidate = true;
            this.dopItem = dopItem;
            settings = correctionSettings;
            this.correctionSettingsService = correctionSettingsService;
            this.compatibility = compatibility;

            RegisterEvents();
        }

        public event SettingsChangedHandler SettingsChanged;

        /// <summary>
        /// Subscribing throws NotImplementedException, while unsubscribing is silently ignored, so
        /// code that attaches to these ICorrectionSettings events cannot use this wrapper.
        /// </summary>
        public event SettingsChangedHandler BeginSettingsChanged
        {
            add { throw new NotImplementedException("Not implemented yet because processing the settings hash implies validating settings immediatly"); }
            remove { }
        }

        public event EndSettingsChangedHandler EndSettingsChanged
        {
            add { throw new NotImplementedException("Not implemented yet because processing the settings hash implies validating settings immediatly"); }
            remove { }
        }

        public int Count
        {
            get
            {
                // Every read first brings the copy up to date, then reads it under this object's
                // read lock.
                ValidateSettingsIfNeeded();

                using (SyncLock.ReadLock())
                {
                    return validatedSettings.Count;
                }
            }
        }

        /// <summary>
        /// Read-only state and UserModified come straight from the wrapped settings without
        /// validating.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                using (settings.SyncLock.ReadLock())
                {
                    return settings.IsReadOnly;
                }
            }
        }

        public bool UserModified
        {
            get
            {
                using (settings.SyncLock.ReadLock())
                {
                    return settings.UserModified;
                }
            }
        }

        public bool HasOverrides
        {
            get
            {
                ValidateSettingsIfNeeded();

                using (SyncLock.ReadLock())
                {
                    return validatedSettings.HasOverrides;
                }
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                ValidateSettingsIfNeeded();

                using (SyncLock.ReadLock())
                {
                    // Returns the copy's own collection, so after a revalidation a caller may
                    // still hold the keys of the previous copy.
                    return validatedSettings.Keys;
                }
            }
        }

        public ICollection<object> Values
        {
            get
            {
                ValidateSettingsIfNeeded();

                using (SyncLock.ReadLock())
                {
                    return validatedSettings.Values;
                }
            }
        }

        public object this[string key]
        {
            get
            {
                ValidateSettingsIfNeeded();

                using (SyncLock.ReadLock())
                {
                    return validatedSettings[key];
                }
            }
            // Writes skip the validated copy; the copy catches up when the wrapped settings raise
            // SettingsChanged.
            set
            {
                using (settings.SyncLock.WriteLock())
                {
                    settings[key] = value;
                }
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            ValidateSettingsIfNeeded();

            using (SyncLock.ReadLock())
            {
                return validatedSettings.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Structural edits such as Add, Clear and Remove go to the wrapped settings, like the
        /// indexer setter.
        /// </summary>
        public void Add(KeyValuePair<string, object> item)
        {
            using (settings.SyncLock.WriteLock())
            {
                settings.Add(item);
            }
        }

        public void Clear()
        {
            using (settings.SyncLock.WriteLock())
            {
                settings.Clear();
            }
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            ValidateSettingsIfNeeded();

            using (SyncLock.ReadLock())
            {
                return validatedSettings.Contains(item);
            }
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            // Copies the validated settings, like the other reads.
            ValidateSettingsIfNeeded();

            using (SyncLock.ReadLock())
            {
                validatedSettings.CopyTo(array, arrayIndex);
            }
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            using (settings.SyncLock.WriteLock())
            {
                return settings.Remove(item);
            }
        }

        public bool ContainsKey(string key)
        {
            ValidateSettingsIfNeeded();

            using (SyncLock.ReadLock())
            {
                return validatedSettings.ContainsKey(key);
            }
        }

        public void Add(string key, object value)
        {
            using (settings.SyncLock.WriteLock())
            {
                settings.Add(key, value);
            }
        }

        public bool Remove(string key)
        {
            using (settings.SyncLock.WriteLock())
            {
                return settings.Remove(key);
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            ValidateSettingsIfNeeded();

            using (SyncLock.ReadLock())
            {
                return validatedSettings.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Returns a clone of the wrapped, unvalidated settings, not a ValidatedSettings.
        /// ValidateSettingsIfNeeded uses it to build the copy it validates.
        /// </summary>
        public ICorrectionSettings Clone()
        {
            using (settings.SyncLock.ReadLock())
            {
                return settings.Clone();
            }
        }

        public long ComputeHash()
        {
            return ComputeHash(null);
        }

        /// <summary>
        /// Validates first, then multiplies the copy's hash by the wrapped settings' hash, so the
        /// result depends on both the original values and what validation produced. For example,
        /// hashes 5 and 3 give 15.
        /// </summary>
        public long ComputeHash(IEnumerable<string> keysToHash)
        {
            ValidateSettingsIfNeeded();

            long settingsHash;
            using (settings.SyncLock.ReadLock())
            {
                settingsHash = settings.ComputeHash(keysToHash);
            }

            using (SyncLock.ReadLock())
            {
                return validatedSettings.ComputeHash(keysToHash) * settingsHash;
            }
        }

        public string SerializeCorrectionSettings()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Lets callers force revalidation on the next read without any settings change.
        /// </summary>
        public void InvalidateSettings()
        {
            using (SyncLock.WriteLock())
            {
                needsToValidate = true;
            }
        }

        /// <summary>
        /// Builds a new wrapper around a clone of the wrapped settings, with the same item, service
        /// and compatibility. It subscribes to that clone and starts stale, so the caller owns it
        /// and should dispose it.
        /// </summary>
        object ICloneable.Clone()
        {
            using (settings.SyncLock.ReadLock())
            {
                return new ValidatedSettings(dopItem, settings.Clone(), correctionSettingsService, compatibility);
            }
        }

        private void RegisterEvents()
        {
            settings.SettingsChanged += OnSettingsChanged;
        }

        private void UnregisterEvents()
        {
            // Dispose only detaches this handler; until then the wrapped settings keep a reference
            // to this wrapper through the event.
            settings.SettingsChanged -= OnSettingsChanged;
        }

        /// <summary>
        /// The flag is set before the event is re-raised with this wrapper as sender, so a handler
        /// that reads back from it gets revalidated values.
        /// </summary>
        private void OnSettingsChanged(ICorrectionSettings newSettings)
        {
            using (SyncLock.WriteLock())
            {
                needsToValidate = true;
            }

            var handler = SettingsChanged;

            if (handler != null)
            {
                handler.Invoke(this);
            }
        }

        private void ValidateSettingsIfNeeded()
        {
            // The wrapped lock is taken first, in the order a write that raises SettingsChanged
            // takes the two locks.
            using (settings.SyncLock.ReadLock())
            using (SyncLock.WriteLock())
            {
                if (needsToValidate)
                {
                    // Validation runs on a fresh clone, so the wrapped settings object is not
                    // itself handed to the service.
                    validatedSettings = Clone();
                    correctionSettingsService.ValidateSettings(correctionSettingsService.GetParameters(validatedSettings), dopItem, compatibility);
                    // Cleared only after ValidateSettings returns; if it throws, the flag stays
                    // true and the next read tries again.
                    needsToValidate = false;
                }
            }
        }
    }
}
