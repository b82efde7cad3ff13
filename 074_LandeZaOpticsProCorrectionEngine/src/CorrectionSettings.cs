using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Lua;
using System.Lua.Serialization;

using DopCorrectionEngine.Settings.IO.Log;

using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Base;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;


namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    /// <summary>
    /// Class that implements the ICorrectionSettings interface
    /// </summary>
    [CollectionDataContract]
    [LuaSerializationType(LuaSerializationTypeAttribute.LuaSerializationTypes.Instance | LuaSerializationTypeAttribute.LuaSerializationTypes.Table)]
    public class CorrectionSettings : SyncLockBase, ICorrectionSettings, IOverridableCorrectionSettings, ICorrectionSettingsNotifier, IUpgradableCorrectionSettings
    {
        #region Static Fields

        /// <summary>
        /// Default value for cache of settings.
        /// </summary>
        private const long DefaultHashSettings = long.MinValue;

        /// <summary>
        /// This is the latest settings version. It must stay in step with the "11.0" literal
        /// assigned in the constructor.
        /// </summary>
        private static readonly Version DefaultVersion = new Version("11.0");

        // No creation if service is not needed.
        private static readonly Lazy<ICorrectionSettingsService> CorrectionSettingsService = new Lazy<ICorrectionSettingsService>(
            () => Services.Helper.ServiceLocator().GetService<ICorrectionSettingsService>());
        /// <summary>
        /// Upgraders are resolved once and shared by every instance built through the parameterless
        /// or IDictionary constructors.
        /// </summary>
        private static readonly Lazy<IEnumerable<ICorrectionSettingsUpgrader>> CorrectionSettingsUpgraders = new Lazy<IEnumerable<ICorrectionSettingsUpgrader>>(
            () => Services.Helper.ServiceLocator().GetModules<ICorrectionSettingsUpgrader>());
        #endregion

        #region static methods
        /// <summary>
        /// Method Deserialize
        /// </summary>
        /// <param name="serialization">Serialization string</param>
        /// <param name="imageType">Image type</param>
        /// <returns>ICorrectionSettings object</returns>
        public static ICorrectionSettings Deserialize(string serialization, ImageType imageType)
        {
            // Any failure, whether a parse error or an exception thrown by an upgrader, makes this
            // method return null without logging.
            try
            {
                using (StringReader stringReader = new StringReader(serialization))
                {
                    using (LuaReader reader = LuaReader.Create(stringReader))
                    {

                        CorrectionSettings settings = LuaSerializer.Deserialize<CorrectionSettings>(reader, "Settings");
                        // Deserialized settings are always upgraded as a Preset, whatever their
                        // origin.
                        settings.UpgradeSettingsIfNeeded(SettingsType.Preset, imageType);
                        return settings;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Static serialize method.
        /// </summary>
        /// <remarks>
        /// This method is refactored in a new method, allowed to 
        /// perform the serialize in a lock context.
        /// 
        /// This is the entry point of a serialize, wich wait until 
        /// it can read settings.
        /// </remarks>
        /// <param name="settings">
        /// The settings we need to serialize.
        /// </param>
        /// <returns>
        /// The serialized string.
        /// </returns>
        public static string Serialize(CorrectionSettings settings)
        {
            // The read lock is held for the whole serialization, so writers spinning in SetValue
            // or Remove wait until it finishes.
            using (settings.SyncLock.ReadLock())
            {
                try
                {
                    using (StringWriter stringWriter = new StringWriter())
                    {
                        using (LuaWriter writer = LuaWriter.Create(stringWriter))
                        {
                            LuaSerializer.Serialize(writer, "Settings", settings);
                            return stringWriter.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Helper.IO().Error(e,"Unable to serialize CorrectionSettings");
                    return null;
                }
            }
        }
        #endregion Static methods

        #region Fields

        /// <summary>
        /// Value of correction settings service.
        /// </summary>
        /// <remarks>
        /// This is used to avoid calling service locator for each initialisation of correction settings.
        /// </remarks>
        private readonly ICorrectionSettingsService correctionSettingsService;

        /// <summary>
        /// Value of settings upgraders.
        /// </summary>
        /// <remarks>
        /// This is used to avoid calling service locator for each initialisation of correction settings.
        /// </remarks>
        private readonly IEnumerable<ICorrectionSettingsUpgrader> upgraders;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettings"/> class.
        /// </summary>
        public CorrectionSettings()
            : this(new PelveNex.CorrectionEngine.Collection.Dictionary(), new PelveNex.CorrectionEngine.Collection.Dictionary(), CorrectionSettingsService.Value, CorrectionSettingsUpgraders.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettings"/> class.
        /// This constructor is mainly for tests.
        /// </summary>
        ///
        /// <param name="correctionSettingsService">
        /// Correction settings service to use for clone.
        /// </param>
        ///
        /// <param name="upgraders">
        /// Upgraders of settings to use when try to upgrade old settings version.
        /// </param>
        public CorrectionSettings(ICorrectionSettingsService correctionSettingsService, IEnumerable<ICorrectionSettingsUpgrader> upgraders)
            : this(new PelveNex.CorrectionEngine.Collection.Dictionary(), new PelveNex.CorrectionEngine.Collection.Dictionary(), correctionSettingsService, upgraders)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettings" /> class.
        /// </summary>
        /// <param name="baseSettings">The base settings.</param>
        /// <param name="overridenSettings">The overriden settings.</param>
        public CorrectionSettings(IDictionary<string, object> baseSettings, IDictionary<string, object> overridenSettings) 
            : this(new PelveNex.CorrectionEngine.Collection.Dictionary(baseSettings), new PelveNex.CorrectionEngine.Collection.Dictionary(overridenSettings), CorrectionSettingsService.Value, CorrectionSettingsUpgraders.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettings"/> class.
        /// </summary>
        /// <remarks>
        /// Useful when you need to clone correction settings and specify the correct
        /// settings in params and not override them after cloning.
        /// For example: CorrectionSettingsExtension.ExportSelectiveSetttings.
        /// </remarks>
        /// <param name="baseSettings">The base settings.</param>
        /// <param name="overridenSettings">The overriden settings.</param>
        /// <param name="correctionSettingsService">Service to clone settings</param>
        /// <param name="upgraders">Upgraders</param>
        public CorrectionSettings(IDictionary<string, object> baseSettings, IDictionary<string, object> overridenSettings, ICorrectionSettingsService correctionSettingsService, IEnumerable<ICorrectionSettingsUpgrader> upgraders) 
            : this(new PelveNex.CorrectionEngine.Collection.Dictionary(baseSettings), new PelveNex.CorrectionEngine.Collection.Dictionary(overridenSettings), correctionSettingsService, upgraders)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettings" /> class.
        /// </summary>
        /// <param name="baseSettings">The base settings.</param>
        /// <param name="overridenSettings">The overriden settings.</param>
        public CorrectionSettings(PelveNex.CorrectionEngine.Collection.Dictionary baseSettings, PelveNex.CorrectionEngine.Collection.Dictionary overridenSettings) : this(baseSettings, overridenSettings, Services.Helper.ServiceLocator().GetService<ICorrectionSettingsService>(), Services.Helper.ServiceLocator().GetModules<ICorrectionSettingsUpgrader>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CorrectionSettings"/> class.
        /// Used to create a correction settings in that case, <see cref="ICorrectionSettingsService.CloneSettings(System.Collections.Generic.IDictionary{string, object})"/> won't use metadatas to duplicate instances.
        /// </summary>
        /// <param name="baseSettings">
        /// The base settings.
        /// </param>
        /// <param name="overridenSettings">
        /// The overriden settings.
        /// </param>
        /// <param name="correctionSettingsService">
        /// The correction settings service to use.
        /// </param>
        /// <param name="upgraders">
        /// Settings upgraders
        /// </param>
        public CorrectionSettings(PelveNex.CorrectionEngine.Collection.Dictionary baseSettings, PelveNex.CorrectionEngine.Collection.Dictionary overridenSettings, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IEnumerable<ICorrectionSettingsUpgrader> upgraders)
            : base(PelveNex.DataBinding.Helpers.Lock.LockType.ReaderWriterLockSlim)
        {
            this.correctionSettingsService = correctionSettingsService;
            this.upgraders = upgraders;
            // A new instance always claims the current version. Deserialization or the caller must
            // overwrite it for older data.
            this.Version = "11.0";
            this.UserModified = false;
            // Null dictionaries are replaced with empty ones, so the lookup methods never need a
            // null check.
            this.Base = baseSettings ?? new PelveNex.CorrectionEngine.Collection.Dictionary();
            this.Overrides = overridenSettings ?? new PelveNex.CorrectionEngine.Collection.Dictionary();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets applied preset display name.
        /// </summary>
        /// <remarks>
        /// Used for Tooltip Application helper.
        /// </remarks>
        /// <value>The name of the applied preset display.</value>
        public string AppliedPresetDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the applied preset unique name (file name).
        /// </summary>
        /// <value>The name of the applied preset unique.</value>
        public string AppliedPresetUniqueName { get; set; }

        ///<summary>
        /// Parameter base
        /// </summary>
        private Dictionary<string, object> baseParameters;

        /// <summary>
        /// Gets the base.
        /// </summary>
        public Dictionary<string, object> Base 
        {
            get
            {
                return baseParameters;
            }
            protected set
            {
                baseParameters = value;
            }
        }

        ///<summary>
        /// Parameter override
        /// </summary>
        private Dictionary<string, object> overridedParameters;

        /// <summary>
        /// Gets the overrides.
        /// </summary>
        public Dictionary<string, object> Overrides 
        {
            get
            {
                return overridedParameters;
            }
            protected set
            {
                overridedParameters = value;
            }
        }

        /// <summary>
        /// Gets if user as modified
        /// </summary>
        [LuaIgnore]
        public bool UserModified { get; private set; }

        private bool userModifiedNotificationEnabled = true;

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; set; }

        /// <summary>
        /// Gets if settings has some overrides.
        /// </summary>
        [LuaIgnore]
        public bool HasOverrides
        {
            get
            {
                using (SyncLock.ReadLock())
                {
                    return Overrides.Any();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// check settings version is below latest version.
        /// </summary>
        /// <returns>
        /// true, settings version is below latest version.
        /// </returns>
        public bool HasSupportedVersion()
        {
            // Versions newer than 11.0, or strings that cannot be parsed, are reported as
            // unsupported.
            var settingsVersion = TryGetVersion(this.Version);
            return settingsVersion != null && settingsVersion <= DefaultVersion;
        }

        #region Implement Dictionary<string,object>

        /// <summary>
        /// Implements the interface IDictionary Add method
        /// </summary>
        /// <param name="key">Add method key</param>
        /// <param name="value">Add method value</param>
        public void Add(string key, object value)
        {
            SetValue(key, value);
        }

        /// <summary>
        /// Determines if the object contains a particular key.
        /// </summary>
        /// <param name="key">The key to be searched.</param>
        /// <returns>A boolean which is true if key found, otherwise false.</returns>
        public bool ContainsKey(string key)
        {
            using (SyncLock.ReadLock())
            {
                return this.overridedParameters.ContainsKey(key) || this.baseParameters.ContainsKey(key);
            }
        }

        /// <summary>
        /// Gets all the keys in the CorrectionSettings.
        /// </summary>
        [LuaIgnore]
        public ICollection<string> Keys
        {
            get
            {
                using (SyncLock.ReadLock())
                {
                    // Union removes duplicate keys, so a key that is both in Base and overridden
                    // appears once. The list is a snapshot taken under the lock.
                    return this.baseParameters.Keys.Union(this.overridedParameters.Keys).ToList();
                }
            }
        }

        /// <summary>
        /// Removes the object with the specified key.
        /// </summary>
        /// <param name="key">The key of the object to be removed.</param>
        /// <returns>True if the object is removed.</returns>
        public bool Remove(string key)
        {
            bool checkremove = false;
            bool checkremoveCache = false;
            do
            {
                // TryWriteLock with a zero timeout is retried until it succeeds, so this call
                // spins rather than blocking while readers hold the lock.
                using (this.SyncLock.TryWriteLock(0, out checkremoveCache))
                {
                    if (checkremoveCache)
                    {
                        checkremove = this.DoRemove(key);
                    }
                }
            }
            while (checkremoveCache == false);

            // The event fires only when a key was really removed from the overrides, and it is
            // raised after the write lock is released.
            if(checkremove)
            {
                this.RaiseSettingsChanged();
            }

            return checkremove;
        }

        /// <summary>
        /// Tries to get the value associated with the specified key.
        /// </summary>
        /// <param name="key">The key to tryget the value</param>
        /// <param name="value">IDictionary value</param>
        /// <returns>
        /// Key and value if the key is found, if not calls Parameters.TryGetValue
        /// </returns>
        public bool TryGetValue(string key, out object value)
        {
            using (SyncLock.ReadLock())
            {
                if (!overridedParameters.TryGetValue(key, out value))
                {
                    return baseParameters.TryGetValue(key, out value);
                }
                return true;
            }
        }

        /// <summary>
        /// Gets all the values in the Correction setting.
        /// </summary>
        [LuaIgnore]
        public ICollection<object> Values
        {
            get
            {
                using (SyncLock.ReadLock())
                {
                    // Values follow the order of Keys: base keys come first, in base order, with
                    // overridden values in their base position, followed by overrides not in base.
                    var listOrdered = new List<object>();
                    //A foreach is required to maintain the order of the dictionary
                    //Add from base 
                    foreach (string baseKey in this.baseParameters.Keys)
                    {
                        object overrideValue;
                        listOrdered.Add(this.overridedParameters.TryGetValue(baseKey, out overrideValue) ? overrideValue : this.baseParameters[baseKey]);
                    }
                    //Add from overrides
                    foreach (string overidedKey in this.overridedParameters.Keys)
                    {
                        if (!this.baseParameters.ContainsKey(overidedKey))
                        {
                            listOrdered.Add(this.overridedParameters[overidedKey]);
                        }
                    }

                    return listOrdered;
                }
            }
        }

        /// <summary>
        /// Gets the value with the specified key, or sets the value of the specified key.
        /// </summary>
        /// <param name="key">The key of the value</param>
        /// <returns>Value associated with the key, if the key is found in the dictionary.</returns>
        [LuaIgnore]
        public object this[string key]
        {
            get
            {
                using (SyncLock.ReadLock())
                {
                    object value;
                    if (!this.overridedParameters.TryGetValue(key, out value))
                    {
                        // A key missing from both dictionaries throws KeyNotFoundException from
                        // the base dictionary.
                        return baseParameters[key];
                    }
                    return value;
                }
            }
            set
            {
                SetValue(key, value);
            }
        }

        #endregion

        #region Implement Collection<KeyValuePair<string, object>>

        /// <summary>
        /// Adds a KeyValuePair to the ICollection.
        /// </summary>
        /// <param name="item">The KeyValuePair to be added in the Collection.</param>
        public void Add(KeyValuePair<string, object> item)
        {
            this.SetValue(item.Key, item.Value);
        }

        /// <summary>
        /// Clears the values of the Correction Setting correction settings overrides.
        /// </summary>
        public void Clear()
        {
            // DoClear mutates the overrides under the write lock, taken with the same spin as
            // Remove.
            bool checkclear = false;
            do
            {
                using (this.SyncLock.TryWriteLock(0, out checkclear))
                {
                    if (checkclear)
                    {
                        DoClear();
                    }
                }
            }
            while (checkclear == false);

            // The notification is raised after the lock is released and always fires, even if the
            // overrides were already empty.
            RaiseSettingsChanged();
        }

        /// <summary>
        /// Method Contains (override inherited method)
        /// </summary>
        /// <param name="item">Contains method item</param> 
        /// <returns>Type bool which indicates if the collection contains the given item</returns>
        public bool Contains(KeyValuePair<string, object> item)
        {
            using (SyncLock.ReadLock())
            {
                // Only overrides are checked, so a pair that exists only in Base returns false.
                return overridedParameters.Contains(item);
            }
        }

        /// <summary>
        /// Copies the given KeyValuePair array starting from the arrayIndex position of the collection.
        /// </summary>
        /// <param name="array">The array to be copied.</param>
        /// <param name="arrayIndex">The arrayIndex parameter.</param>
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            using (SyncLock.ReadLock())
            {
                Dictionary<string, object> mergedParameters = new Dictionary<string, object>(this.baseParameters);
                foreach (string key in overridedParameters.Keys)
                {
                    mergedParameters[key] = this.overridedParameters[key];
                }
                ((ICollection<KeyValuePair<string, object>>)mergedParameters).CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Gets the count of settings.
        /// </summary>
        [LuaIgnore]
        public int Count
        {
            get 
            {
                using (SyncLock.ReadLock())
                {
                    // Keys shared by base and overrides are counted once. For example, base {a,b}
                    // and overrides {b,c} give a count of 3.
                    int countItems = this.baseParameters.Count;
                    foreach (var item in this.overridedParameters.Keys)
                    {
                        if (!this.baseParameters.ContainsKey(item))
                        {
                            countItems++;
                        }
                    }
                    return countItems;
                }
            }
        }

        /// <summary>
        /// Value indicating that the collection is read only.
        /// </summary>
        [LuaIgnore]
        public bool IsReadOnly
        {
            get 
            {
                using (SyncLock.ReadLock())
                {
                    return ((ICollection<KeyValuePair<string, object>>)this.overridedParameters).IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Removes the given KeyValuePair in the collection.
        /// </summary>
        /// <param name="item">The KeyValuePair in the collection to be removed.</param>
        /// <returns>Type bool which indicates whether the removal is successful or not.</returns>
        public bool Remove(KeyValuePair<string, object> item)
        {
            return this.Remove(item.Key);
        }

        #endregion
        #region Implement IEnumerable<KeyValuePair<string,object>>

        /// <summary>
        /// Gets the enumerator for the collection.
        /// </summary>
        /// <returns>IEnumerator</returns>
        // [LuaIgnore] left off: System.Lua's LuaIgnoreAttribute is for properties only, and the serializer reads no methods.
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            using(SyncLock.ReadLock())
            {
                //Merge dictionary with overrides
                Dictionary<string, object> mergedParameters = new Dictionary<string, object>(this.baseParameters); 
                foreach (string key in overridedParameters.Keys)
                {
                    mergedParameters[key] = this.overridedParameters[key];
                }
                return mergedParameters.GetEnumerator();
            }
        }

        #endregion
        #region Implement IEnumerator

        /// <summary>
        /// Returns an IEnumerator.
        /// </summary>
        /// <returns>Type IEnumerator containing the elements of the Correction settings.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            using (SyncLock.ReadLock())
            {
                // The same merged copy as the generic enumerator, not only the overrides.
                return this.GetEnumerator();
            }
        }

        #endregion
        #region Implement ICorrectionSettings

        #region Events

        /// <summary>
        /// Settings changed event.
        /// </summary>
        [field: NonSerialized]
        public event SettingsChangedHandler SettingsChanged;

        /// <summary>
        /// Raises the user modified event.
        /// </summary>
        public void RaiseSettingsChanged()
        {
            // While notifications are disabled, SettingsChanged still fires but UserModified is
            // not set. Re-enabling does not clear a flag that was set earlier.
            if(userModifiedNotificationEnabled)
            {
                UserModified = true;
            }

            // The delegate is copied to a local first so that a handler unsubscribing between the
            // null check and the call cannot cause a null invocation.
            var h = this.SettingsChanged;
            if (h != null)
            {
                h(this);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// The cloned settings.
        /// </returns>
        public ICorrectionSettings Clone()
        {
            using (this.SyncLock.ReadLock())
            {
                // The clone keeps the same service and upgraders. Base and Overrides are copied
                // through the service, so they are not shared with the source. Version and
                // UserModified are not copied, so the clone starts at "11.0" and unmodified.
                return new CorrectionSettings(correctionSettingsService, upgraders) {
                    AppliedPresetDisplayName = this.AppliedPresetDisplayName,
                    AppliedPresetUniqueName = this.AppliedPresetUniqueName,

                    Base = correctionSettingsService.CloneSettings(this.Base),
                    Overrides = correctionSettingsService.CloneSettings(this.Overrides)
                };
            }
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>3-1-1 String of Correction settings.</returns>
        public string SerializeCorrectionSettings()
        {
            return Serialize(this);
        }


        /// <summary>
        /// Setting is on start
        /// </summary>
        [field: NonSerialized]
        public event SettingsChangedHandler BeginSettingsChanged;

        /// <summary>
        /// Settings is ensure to has finish to change
        /// </summary>
        [field: NonSerialized]
        public event EndSettingsChangedHandler EndSettingsChanged;

        /// <summary>
        /// local cache of copy settings
        /// use it to find when setting copy is invalidate
        /// </summary>
        private long settingsHash = DefaultHashSettings;

        /// <summary>
        /// Call at the begin of settings changed
        /// </summary>
        public void RaiseBeginSettingsChanged()
        {
            //to transform default value into real value
            if (this.settingsHash == DefaultHashSettings)
            {
                this.settingsHash = this.ComputeHash();
            }

            var handler = BeginSettingsChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// Call at the end of settings changed
        /// </summary>
        public void RaiseEndSettingsChanged()
        {
            long oldHash, newHash;
            using (this.SyncLock.ReadLock())
            {
                oldHash = this.settingsHash;
                // The hash is stored back on each End call and becomes the baseline for the next
                // Begin/End pair.
                this.settingsHash = this.ComputeHash();
                newHash = this.settingsHash;
            }
            
            //to transform default value into real value
            if(oldHash == DefaultHashSettings)
            {
                oldHash = newHash;
            }

            var handler = EndSettingsChanged;
            if (handler != null)
            {
                handler(this, oldHash, newHash);
            }
        }

        /// <summary>
        /// Compute hash at init
        /// </summary>
        /// <returns>hash of settings</returns>
        public long ComputeHash ()
		{
		    return ComputeHash(null);
		}

		/// <summary>
		/// Compute hash at init
		/// </summary>
		/// <param name="keysToHash">If not null, only keys contained in the enumeration will be taken into account</param>
		/// <returns>hash of settings</returns>
		public long ComputeHash (IEnumerable<string> keysToHash)
		{
		    return CorrectionSettingsExtension.ComputeHash(this, keysToHash);
		}

        /// <summary>
        /// Upgrade settings if needed
        /// </summary>
        /// <param name="type">Settings type</param>
        /// <param name="imageType">Image type</param>
        public void UpgradeSettingsIfNeeded(SettingsType type, ImageType imageType)
        {
            var settingsVersion = TryGetVersion(this.Version);
            // Null or unparsable versions and versions at or above 11.0 are left untouched. Only
            // strictly older settings are upgraded.
            if (settingsVersion != null && settingsVersion < DefaultVersion)
            {
                // Upgraders run in ascending FromVersion order, each starting from the version the
                // previous one wrote. Any upgrader whose FromVersion is at or above the original
                // version is applied, even if an earlier step already moved past it. For example,
                // settings at 9.0 with upgraders 9.0→10.0 and 10.0→11.0 run both, ending at
                // "11.0".
                foreach (var uprader in upgraders.Where(upgrader => upgrader.FromVersion >= settingsVersion).OrderBy(upgrader => upgrader.FromVersion))
                {
                    uprader.Upgrade(this, type, imageType);
                    // ToString(2) keeps only major.minor, so a ToVersion of 10.0.3 is stored as
                    // "10.0", matching the two-part form of DefaultVersion.
                    this.Version = uprader.ToVersion.ToString(2);
                }
            }

        }

        /// <summary>
        /// Parse version return null if version is null.
        /// </summary>
        /// <param name="versionNumber">Version number</param>
        /// <returns>Version.</returns>
        private Version TryGetVersion(string versionNumber)
        {
            Version version = null;

            try
            {
                // A null or malformed string throws here. The error is logged and null is returned
                // instead of being thrown to the caller.
                version = new Version(versionNumber);
            }
            catch (Exception e)
            {
                Log.Helper.CorrectionSettings().Error(e, "Unable to parse settings version.");
            }

            return version;
        }

        #endregion Methods
        #endregion Implement ICorrectionSettings

        #region Implement IOverridableCorrectionSettings

        #region Events
        #endregion

        #region Methods

        /// <summary>
        /// helper method to set value
        /// this methods needs encapsulate by locks and raise method
        /// </summary>
        /// <param name="key">cle</param>
        /// <param name="value">valeur</param>
        private void SetValue(string key, object value)
        {
            try
            {
                bool checksetValue = false;
                do
                {
                    // The same zero-timeout spin as Remove: the loop only ends once the write lock
                    // has been taken and the value stored.
                    using (this.SyncLock.TryWriteLock(0, out checksetValue))
                    {
                        if (checksetValue)
                        {
                            this.DoSetValue(key, value);
                        }
                    }
                }
                while (checksetValue == false);
            }
            finally
            {
                // The change is raised in finally and outside the lock, so it is reported even if
                // DoSetValue throws, and even when the set only dropped an override.
                this.RaiseSettingsChanged();
            }
        }

        /// <summary>
        /// Method DoRemove
        /// </summary>
        /// <param name="key">Method key</param>
        /// <returns>Bool</returns>
        protected virtual bool DoRemove(string key)
        {
            // Only overrides are removed. A key present in Base stays visible afterwards, with its
            // base value.
            return overridedParameters.Remove(key);
        }

        /// <summary>
        /// Method DoSetValue
        /// </summary>
        /// <param name="key">Method key</param>
        /// <param name="value">Value</param>
        protected virtual void DoSetValue(string key, object value)
        {
            object previousValue;
            // Setting a value whose unique id equals the base value's id drops the override
            // instead of storing it. This keeps Overrides limited to real differences, so
            // HasOverrides and Contains only see changed keys.
            if (baseParameters.TryGetValue(key, out previousValue) && CorrectionSettingsHash.GetUniqueId(previousValue) == CorrectionSettingsHash.GetUniqueId(value))
            {
                overridedParameters.Remove(key);
            }
            else
            {
                overridedParameters[key] = value;
            }
        }

        /// <summary>
        /// Method DoClear
        /// </summary>
        protected virtual void DoClear()
        {
            overridedParameters.Clear();
        }

        /// <summary>
        /// Enable the raise of userModified event.
        /// </summary>
        public void EnableUserModifiedNotification()
        {
            this.userModifiedNotificationEnabled = true;
        }

        /// <summary>
        /// Disable the raise of userModified event.
        /// </summary>
        public void DisableUserModifiedNotification()
        {
            this.userModifiedNotificationEnabled = false;
        }

        #endregion Methods
        #endregion Implement IOverridableCorrectionSettings

        #region Implement ISyncLockBase

        /// <summary>
        /// Gets the settings thats controle access to the parameters
        /// </summary>
        [LuaIgnore]
        new public PelveNex.DataBinding.Helpers.Lock.ILockHelper SyncLock
        {
            get
            {
                return base.SyncLock;
            }
        }

        #endregion Implement ISyncLockBase
    } //End CorrectionSettings

    #endregion 
}
