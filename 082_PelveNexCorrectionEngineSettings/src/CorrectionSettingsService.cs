/*
 * Turns the correction descriptors imported through MEF into parameter descriptors and uses them
 * to wrap plain string-keyed settings dictionaries as parameter sets. InitService must run first:
 * it builds the setting and feedback descriptor arrays once, then binds public static methods
 * marked with AppKitNotificationAttribute to the setting descriptors they name, and every
 * parameter set built afterwards gets those handlers attached. A lazily cached no-correction
 * dictionary supplies the values written when settings are applied globally. The recursive Clone
 * helpers deep-copy dictionaries and arrays so that callers never work on the source or on the
 * cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Descriptors;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace PelveNex.CorrectionEngine.Settings
{
    /// <summary>
    /// Shared creation policy means MEF hands out one instance, so the cached no-correction
    /// dictionary and the notification map serve every caller.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof (IService))]
    internal class CorrectionSettingsService : ICorrectionSettingsService
    {
        #region Private types 

        /// <summary>
        /// Signature that a notification method must match exactly; Delegate.CreateDelegate binds
        /// nothing else.
        /// </summary>
        internal delegate void NotificationHandler(ICorrectionsParameters sender, ValueChangedEventArgs e);

        #endregion Private types 

        // Registered subscriber to application value change
        private readonly Dictionary<CorrectionParameterDescriptor, NotificationHandler> notificationsMap =
            new Dictionary<CorrectionParameterDescriptor, NotificationHandler>(new CorrectionParameterDescriptorComparer());

        /// <summary>
        /// Run by ValidateSettings, each only when its Compatibility flags overlap the requested
        /// validation type.
        /// </summary>
        private readonly IEnumerable<ICorrectionSettingsValidator> settingsValidators;
        /// <summary>
        /// Each element must implement ICorrectionDescriptor&lt;T&gt; exactly once; T is the
        /// settings type whose properties become parameter descriptors.
        /// </summary>
        private readonly IEnumerable<ICorrectionDescriptor> correctionDescriptors;

        // Set of correction available in the correction engine
        private IEnumerable<CorrectionParameterDescriptor> correctionsSettingsProperties;
        /// <summary>
        /// Built together with correctionsSettingsProperties in InitService, holding the properties
        /// whose AppKitKeyAttribute has the FeedbackSetting key type; no notification handlers are
        /// ever mapped to them.
        /// </summary>
        private IEnumerable<CorrectionParameterDescriptor> correctionsSettingsFeedbackProperties;
        /// <summary>
        /// Built on first read of NoCorrectionSettings and never rebuilt afterwards.
        /// </summary>
        private Collection.Dictionary noCorrectionSettings;
        /// <summary>
        /// Guards only the first build of noCorrectionSettings.
        /// </summary>
        private readonly object noCorrectionSettingsLock = new object();

        private readonly CorrectionParameterDescriptorFactory correctionParameterDescriptorFactory = new CorrectionParameterDescriptorFactory();

        /// <summary>
        /// Both imports are required; an empty sequence is accepted and simply yields no validators
        /// or no descriptors.
        /// </summary>
        [ImportingConstructor]
        public CorrectionSettingsService([ImportMany] IEnumerable<ICorrectionSettingsValidator> settingsValidators, [ImportMany] IEnumerable<ICorrectionDescriptor> correctionDescriptors)
        {
            if (settingsValidators == null)
            {
                throw new ArgumentNullException("settingsValidators");
            }
            if (correctionDescriptors == null)
            {
                throw new ArgumentNullException("correctionDescriptors");
            }

            this.settingsValidators = settingsValidators;
            this.correctionDescriptors = correctionDescriptors;
        }

        #region ICorrectionService Members

        /// <summary>
        /// Requires InitService to have run, since the build loop enumerates
        /// correctionsSettingsProperties. Each descriptor contributes its NoCorrectionValue, or its
        /// DefaultValue when that is null, and a key with neither is left out. The double check
        /// lets later reads skip the lock, and the field is assigned only once the dictionary is
        /// complete, so no reader sees a half-filled one.
        /// </summary>
        public Collection.Dictionary NoCorrectionSettings
        {
            get
            {
                if (noCorrectionSettings == null)
                {
                    lock (noCorrectionSettingsLock)
                    {
                        if (noCorrectionSettings == null)
                        {
                            var settings = new Collection.Dictionary();
                            foreach (var correctionsSettingsProperty in correctionsSettingsProperties)
                            {
                                // Corrections may share an engine key (e.g. ColorModeStyle, of the
                                // color mode and the toning): the first descriptor that gives it a
                                // value writes it.
                                if (settings.ContainsKey(correctionsSettingsProperty.Key))
                                {
                                    continue;
                                }

                                if (correctionsSettingsProperty.NoCorrectionValue != null)
                                {
                                    // The converter receives the dictionary built so far along
                                    // with the value.
                                    object settingsValue = correctionsSettingsProperty.ConvertToAppKitDictionary(settings,
                                        correctionsSettingsProperty.NoCorrectionValue.Value);
                                    settings.Add(correctionsSettingsProperty.Key, settingsValue);
                                }
                                else if (correctionsSettingsProperty.DefaultValue != null)
                                {
                                    object settingsValue = correctionsSettingsProperty.ConvertToAppKitDictionary(settings,
                                        correctionsSettingsProperty.DefaultValue.Value);
                                    settings.Add(correctionsSettingsProperty.Key, settingsValue);
                                }
                            }
                            noCorrectionSettings = settings;
                        }
                    }
                }
                return noCorrectionSettings;
            }
        }

        #endregion ICorrectionService Members 

        #region IService Members

        /// <summary>
        /// The order matters: InitializeAppKitNotificationsMap looks up setting descriptors, so
        /// they must exist first. ToArray materializes the lazy iterator so the factory runs only
        /// once per property and every later GetParameters call walks the same descriptors in the
        /// same order. A second call throws.
        /// </summary>
        public void InitService()
        {
            // initialized !!
            if (correctionsSettingsProperties != null)
            {
                throw new Exception("Service already initialized");
            }

            // Create settings properties descriptors
            correctionsSettingsProperties =
                CreateCorrectionParameterDescriptors(correctionDescriptors, AppKitKeyType.Setting).ToArray();
            // Create feedback properties descriptors
            correctionsSettingsFeedbackProperties =
                CreateCorrectionParameterDescriptors(correctionDescriptors, AppKitKeyType.FeedbackSetting).
                    ToArray();

            InitializeAppKitNotificationsMap(correctionDescriptors);
        }

        /// <summary>
        /// Nothing is held that could block closing, so it always agrees.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        #endregion

        #region ICorrectionService Members 

        /// <summary>
        /// The returned parameters read and write the given dictionary itself rather than a copy.
        /// </summary>
        public ICorrectionsParameters GetParameters(IDictionary<string, object> correctionSettings)
        {
            return GetParameters(correctionSettings, correctionsSettingsProperties);
        }

        public ICorrectionParameter GetReadOnlyParameter<TCorrection>(IDictionary<string, object> correctionSettings,
            Expression<Func<TCorrection, object>> expression) where TCorrection : IBaseCorrection
        {
            return GetReadOnlyParameter(correctionSettings, expression, correctionsSettingsProperties);
        }

        public ICorrectionsParameters GetFeedbackParameters(IDictionary<string, object> correctionSettings)
        {
            return GetParameters(correctionSettings, correctionsSettingsFeedbackProperties);
        }

        public ICorrectionParameter GetReadOnlyFeedbackParameter<TCorrection>(
            IDictionary<string, object> correctionSettings, Expression<Func<TCorrection, object>> expression)
            where TCorrection : IBaseCorrection
        {
            return GetReadOnlyParameter(correctionSettings, expression, correctionsSettingsFeedbackProperties);
        }

        /// <summary>
        /// Flags are tested bitwise: with validationType A|B, a validator whose Compatibility is B
        /// runs and one whose Compatibility is C does not. Validators run in import order.
        /// </summary>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data,
            ValidatorCompatibility validationType)
        {
            foreach (ICorrectionSettingsValidator settingsValidator in settingsValidators)
            {
                if ((validationType & settingsValidator.Compatibility) != 0)
                {
                    settingsValidator.ValidateSettings(correctionsParameters, data);
                }
            }
        }

        /// <summary>
        /// Wraps target with the setting descriptors, then defers to the overload below, so writes
        /// land in the target dictionary.
        /// </summary>
        public void ApplyCorrectionSettings(IDictionary<string, object> source, IDictionary<string, object> target, bool applyGlobal)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ApplyCorrectionSettings(source, GetParameters(target), applyGlobal);
        }

        /// <summary>
        /// Walks the target, the source and the default parameter lists in lockstep, pairing items
        /// by position. The pairing relies on all three being built from the same descriptor array;
        /// the loop ends at the shortest list. Without applyGlobal, only keys that have a value in
        /// source are written and everything else in target stays as it was. With applyGlobal, each
        /// key is first removed, then filled from source or else from the defaults, and stays
        /// removed if neither has a value.
        /// </summary>
        public void ApplyCorrectionSettings(IDictionary<string, object> source, ICorrectionsParameters target, bool applyGlobal)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // we can't trust the source settings collection which can be overwritten after having been sent 
            // to the correction session.
            if (source is ICloneable)
            {
                source = (source as ICloneable).Clone() as IDictionary<string, object>;
            }

            ICorrectionsParameters correctionSettings = GetParameters(source);
            IEnumerator<ICorrectionParameter> targetEnumerator = target.GetCorrection().GetEnumerator();
            IEnumerator<ICorrectionParameter> sourceEnumerator = correctionSettings.GetCorrection().GetEnumerator();
            IEnumerator<ICorrectionParameter> defaultEnumerator =
                GetParameters(CloneSettings(NoCorrectionSettings)).GetCorrection().GetEnumerator();
            // A key that several corrections share is applied once, by the first of their
            // parameters that applies it without error.
            var appliedKeys = new HashSet<string>();
            while (targetEnumerator.MoveNext() &&
                   sourceEnumerator.MoveNext() &&
                   defaultEnumerator.MoveNext())
            {
                var targetParameter = targetEnumerator.Current;
                var targetSettingsParameter = sourceEnumerator.Current;
                var defaultSettingsParameter = defaultEnumerator.Current;
                // A key is recorded only after a successful apply: if the first parameter with key
                // K throws, the error is logged and the next parameter sharing K gets its own
                // attempt, but once K succeeds later sharers are skipped, including their
                // RemoveValue.
                if (appliedKeys.Contains(targetParameter.AppKitKey))
                {
                    continue;
                }

                try
                {
                    // Cleat previously saved values if we want a global update of the settings
                    if (applyGlobal)
                    {
                        targetParameter.RemoveValue(true);
                    }

                    // Try to copy the value from the source settings - need deep copy
                    if (targetSettingsParameter.HasValue)
                    {
                        // affect explicitly because we override the value only if the key is present, this will 
                        // generate notifications only if it differs from the value already set
                        targetParameter.SetValue(targetSettingsParameter.GetValue(), true);
                    }
                    else if (applyGlobal && defaultSettingsParameter.HasValue)
                    {
                        // Or copy the default one if we want a global modification
                        targetParameter.SetValue(defaultSettingsParameter.GetValue(), true);
                    }

                    appliedKeys.Add(targetParameter.AppKitKey);
                }
                catch (Exception exception)
                {
                    // A failing parameter is logged and skipped so the rest of the settings are
                    // still applied.
                    Log.Helper.Settings().Warn(exception, "Unable to apply correction setting (key: {0} / value: {1})",
                        targetSettingsParameter.AppKitKey, defaultSettingsParameter.GetValue());
                }
            }
        }

        #endregion

        #region ICorrectionSessionService Members 

        /// <summary>
        /// The source must be a dictionary: Clone of an IDictionary&lt;string, object&gt; returns a
        /// Collection.Dictionary, which makes the cast succeed.
        /// </summary>
        public Collection.Dictionary CloneSettings(IDictionary<string, object> source)
        {
            return (Collection.Dictionary) Clone(source);
        }

        #endregion 

        /// <summary>
        /// Recursive deep copy. The generic dictionary check comes before the non-generic one so
        /// string-keyed dictionaries take that path first. Value types and strings are returned as
        /// they are, because a boxed value type is copied on unboxing and a string cannot be
        /// changed. Any other reference type throws NotSupportedException.
        /// </summary>
        private object Clone(object sourceObj)
        {
            var sourceArray = sourceObj as Array;
            if (sourceArray != null)
            {
                return Clone(sourceArray);
            }
            var sourceAppKitDictionary = sourceObj as IDictionary<string, object>;
            if (sourceAppKitDictionary != null)
            {
                return Clone(sourceAppKitDictionary);
            }
            var sourceDictionary = sourceObj as IDictionary;
            if (sourceDictionary != null)
            {
                return Clone(sourceDictionary);
            }

            if (sourceObj.GetType().IsValueType || (sourceObj is string))
            {
                return sourceObj;
            }

            throw new NotSupportedException(string.Format("Non supported type {0}", sourceObj.GetType().FullName));
        }

        private Array Clone(Array array)
        {
            // The new array keeps the source's element type, so a float[] clones to a float[] and
            // not an object[].
            var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);

            for (int i = 0; i < array.Length; i++)
            {
                newArray.SetValue(Clone(array.GetValue(i)), i);
            }

            return newArray;
        }

        private IDictionary Clone(IDictionary<string, object> dictionary)
        {
            IDictionary newDictionary = new Collection.Dictionary();
            foreach (string key in dictionary.Keys)
            {
                newDictionary[key] = Clone(dictionary[key]);
            }
            return newDictionary;
        }

        /// <summary>
        /// Keys must be strings; the foreach cast throws InvalidCastException for any other key
        /// type.
        /// </summary>
        private IDictionary Clone(IDictionary dictionary)
        {
            IDictionary newDictionary = new Collection.Dictionary();
            foreach (string key in dictionary.Keys)
            {
                newDictionary[key] = Clone(dictionary[key]);
            }
            return newDictionary;
        }

        /// <summary>
        /// Lazy iterator that yields one descriptor per property of each descriptor's settings type
        /// whose AppKitKeyAttribute matches keyType. Both Single calls throw: the first when a
        /// descriptor implements ICorrectionDescriptor&lt;&gt; zero times or more than once, the
        /// second when a property carries zero or several AppKitKeyAttribute instances.
        /// </summary>
        private IEnumerable<CorrectionParameterDescriptor> CreateCorrectionParameterDescriptors(
            IEnumerable<ICorrectionDescriptor> descriptors, AppKitKeyType keyType)
        {
            // Go through all descriptor instances
            foreach (ICorrectionDescriptor descriptorInstance in descriptors)
            {
                // Create descriptor generic type based on the type of the generic of the ICorrectionDescriptor interface
                Type correctionSettingsType =
                    descriptorInstance.GetType().GetInterfaces().Where(
                        t =>
                            t.IsGenericType && t.GetGenericTypeDefinition() == typeof (ICorrectionDescriptor<>) &&
                            t.GetGenericArguments().Length == 1).Select(t => t.GetGenericArguments()[0]).Single();

                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(correctionSettingsType);
                foreach (PropertyDescriptor property in properties)
                {
                    // Select only properties having keyType
                    if (property.Attributes.OfType<AppKitKeyAttribute>().Single().KeyType == keyType)
                    {
                        // Convert it to CorrectionParameterDescriptor
                        yield return correctionParameterDescriptorFactory.Create(property);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one parameter per descriptor, in descriptor order, all sharing the one
        /// dictionary; the order is what ApplyCorrectionSettings relies on. A mapped handler gets
        /// the whole parameter set, so it can touch sibling parameters.
        /// </summary>
        private ICorrectionsParameters GetParameters(IDictionary<string, object> correctionSettings, IEnumerable<CorrectionParameterDescriptor> properties)
        {
            var correctionParameters = new CorrectionsParameters(correctionSettings);
            foreach (var parameterDescriptor in properties)
            {
                var correctionParameter = new CorrectionParameter(parameterDescriptor, correctionSettings);

                NotificationHandler actualHandler;
                if (notificationsMap.TryGetValue(parameterDescriptor, out actualHandler))
                {
                    correctionParameter.AttachNotificationHandler(actualHandler, correctionParameters);
                }

                correctionParameters.Add(correctionParameter);
            }
            return correctionParameters;
        }

        /// <summary>
        /// The property name is matched together with the exact correction type, so a property
        /// declared with the same name on another correction is not picked up. No match throws, and
        /// otherwise the first match is used.
        /// </summary>
        private ICorrectionParameter GetReadOnlyParameter<TCorrection>(IDictionary<string, object> correctionSettings,
            Expression<Func<TCorrection, object>> expression, IEnumerable<CorrectionParameterDescriptor> properties)
            where TCorrection : IBaseCorrection
        {
            // extract property name from expression
            string propertyName = expression.GetPropertyNameFromExpression();
            CorrectionParameterDescriptor descriptor =
                properties.FirstOrDefault(x => x.ComponentType == typeof (TCorrection) && x.Name == propertyName);
            if (descriptor == null)
            {
                throw new Exception(string.Format("Unable to find property '{0}' on correction '{1}'", propertyName,
                    typeof (TCorrection).Name));
            }
            return new ReadOnlyCorrectionParameter(descriptor, correctionSettings);
        }

        /// <summary>
        /// Only public static methods of each descriptor's concrete type are scanned, and a method
        /// can carry the attribute several times, giving one binding per attribute. A signature
        /// mismatch, or a source property that cannot be found among the setting descriptors,
        /// throws and stops initialization. SingleOrDefault also throws if two descriptors match
        /// the same type name and property name. Several methods watching one property are combined
        /// into a multicast delegate that calls them in the order they were found.
        /// </summary>
        private void InitializeAppKitNotificationsMap(IEnumerable<ICorrectionDescriptor> descriptors)
        {
            /* iterate all descriptors and their methods to find method declaring an AppKitNotificationAttribute,
             * create a delegate for each of them, and then create a map associating parameter descriptor (slots) and
             * method delegates 
             */
            foreach (var descriptor in descriptors)
            {
                foreach (var notificationMethod in
                    descriptor.GetType()
                      .GetMethods(BindingFlags.Public | BindingFlags.Static)
                      .SelectMany(method => method.GetCustomAttributes(typeof(AppKitNotificationAttribute), false).Cast<AppKitNotificationAttribute>(),
                        (method, customAttribute) => new { method, customAttribute }))
                {
                    // Try to create the notification delegate - not possible if signature isn't matching
                    var notificationDelegate = (NotificationHandler) Delegate.CreateDelegate(typeof(NotificationHandler), notificationMethod.method, false);
                    if (notificationDelegate == null)
                    {
                        throw new Exception(string.Format("Method '{0}' doesn't match required signature '{1}", notificationMethod.method, typeof(NotificationHandler)));
                    }

                    CorrectionParameterDescriptor property = correctionsSettingsProperties.Where(
                        candidate =>
                            candidate.ComponentType.FullName ==
                            notificationMethod.customAttribute.SourceCorrectionFullName &&
                            candidate.Name == notificationMethod.customAttribute.SourcePropertyName).SingleOrDefault();
                    if (property == null)
                    {
                        throw new TypeLoadException(string.Format("Unable to find property '{0}' on correction '{1}' (requested by method '{2}' on '{3}'", notificationMethod.customAttribute.SourcePropertyName, notificationMethod.customAttribute.SourceCorrectionFullName, notificationMethod.method.Name, notificationMethod.method.ReflectedType.FullName));
                    }

                    // Add/Combine to the bindings settings handler
                    if (!notificationsMap.ContainsKey(property))
                    {
                        notificationsMap[property] = notificationDelegate;
                    }
                    else
                    {
                        notificationsMap[property] += notificationDelegate;
                    }
                }
            }
        }
    }
}
