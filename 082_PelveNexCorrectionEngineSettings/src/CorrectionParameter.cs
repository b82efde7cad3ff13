/*
 * Wraps one setting kept in a string-keyed dictionary and found there under the descriptor's Key.
 * Reads take the raw entry under a lock on that dictionary, then pass it through the descriptor's
 * ConvertFromAppKitDictionary, and through Convert.ChangeType to PropertyType when it isn't
 * already assignable. Writes check read-only state, type, the descriptor's validator and equality
 * with the current value, then store ConvertToAppKitDictionary's result and raise notifications. A
 * flag shared by SetValue and RemoveValue makes a nested change made from inside a notification
 * return false. AttachNotificationHandler lets an owner receive each change before plain
 * ValueChanged subscribers.
 */
namespace PelveNex.CorrectionEngine.Settings
{
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Descriptors;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.CorrectionEngine.Settings.Validators;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Reflection;

    [DebuggerDisplay("{propertyDescriptor.ComponentType.Name,nq}.{propertyDescriptor.Name,nq} (AppKit: {AppKitKey})",
                     Name = "CorrectionParameter")]
    internal class CorrectionParameter : ICorrectionParameter
    {
        private readonly CorrectionParameterDescriptor propertyDescriptor;

        /// <summary>
        /// Every lookup, removal and write here locks on this dictionary instance itself, so other
        /// code touching it has to lock the same object to be coordinated with these calls.
        /// </summary>
        private readonly IDictionary<string, object> correctionSettings;
        /// <summary>
        /// Created only on the first reference-type comparison made by SetValue.
        /// </summary>
        private readonly Lazy<PelveNex.Comparer.CompareObjects> objectsComparer = new Lazy<PelveNex.Comparer.CompareObjects>();
        /// <summary>
        /// Set together with correctionsParameters by AttachNotificationHandler; that context is
        /// what the handler receives as its sender.
        /// </summary>
        private CorrectionSettingsService.NotificationHandler notificationsHandler;
        private ICorrectionsParameters correctionsParameters;
        /// <summary>
        /// True while SetValue or RemoveValue runs on this instance, so a nested call made from a
        /// change notification returns false instead of recursing; it is a plain field, not a lock,
        /// and does not coordinate threads.
        /// </summary>
        private bool valueIsChanging;

        public CorrectionParameter(CorrectionParameterDescriptor propertyDescriptor, IDictionary<string, object> correctionSettings)
        {
            if (propertyDescriptor == null)
            {
                throw new ArgumentNullException(nameof(propertyDescriptor));
            }

            if (correctionSettings == null)
            {
                throw new ArgumentNullException(nameof(correctionSettings));
            }

            this.propertyDescriptor = propertyDescriptor;
            this.correctionSettings = correctionSettings;
        }

        public event ValueChangedHandler ValueChanged;

        #region Public properties

        /// <summary>
        /// Feedback-setting keys are never writable here, whatever the descriptor's own read-only
        /// flag says.
        /// </summary>
        public virtual bool IsReadOnly => this.propertyDescriptor.IsReadOnly || this.propertyDescriptor.KeyType == AppKitKeyType.FeedbackSetting;

        public Type PropertyType => this.propertyDescriptor.PropertyType;

        public string PropertyName => this.propertyDescriptor.Name;

        public Type CorrectionType => this.propertyDescriptor.ComponentType;

        /// <summary>
        /// Only checks that a default holder exists; the value inside it may still be null.
        /// </summary>
        public bool HasDefaultValue => this.propertyDescriptor.DefaultValue != null;

        /// <summary>
        /// True when the key is present, even if the value stored under it is null.
        /// </summary>
        public bool HasValue
        {
            get
            {
                lock (this.correctionSettings)
                {
                    return this.correctionSettings.ContainsKey(this.propertyDescriptor.Key);
                }
            }
        }

        public bool IsCorrectionActivation => this.propertyDescriptor.CorrectionActivation != null;

        public string AppKitKey => this.propertyDescriptor.Key;

        public IEnumerable<Attribute> Attributes => this.propertyDescriptor.Attributes;

        #endregion

        #region Public methods

        public object GetDefaultValue()
        {
            if (!this.HasDefaultValue)
            {
                throw new InvalidOperationException("No default value");
            }

            // Example: a default held as the int 5 on a double property comes back as 5.0; a type
            // Convert.ChangeType can't convert makes it throw.
            var value = this.propertyDescriptor.DefaultValue.Value;
            if (value != null)
            {
                var valueType = value.GetType();
                if (valueType != this.PropertyType && !this.PropertyType.IsAssignableFrom(valueType))
                {
                    value = Convert.ChangeType(value, this.PropertyType);
                }
            }

            return value;
        }

        /// <summary>
        /// Returns null both for a missing key and for a stored value that converts to null;
        /// TryGetValue tells these apart. The lock covers only the lookup, and conversion runs
        /// after it is released.
        /// </summary>
        public object GetValue()
        {
            object value;
            lock (this.correctionSettings)
            {
                if (!this.correctionSettings.TryGetValue(this.propertyDescriptor.Key, out value))
                {
                    return null;
                }
            }

            value = this.propertyDescriptor.ConvertFromAppKitDictionary(this.correctionSettings, value);
            var valueType = value?.GetType();
            if (valueType != null && valueType != this.PropertyType && !this.PropertyType.IsAssignableFrom(valueType))
            {
                value = Convert.ChangeType(value, this.PropertyType);
            }

            return value;
        }

        public T GetValue<T>()
        {
            // A plain cast: unboxing needs the exact type, so T must match the converted value,
            // and a missing value with a value-type T throws.
            return (T)this.GetValue();
        }

        /// <summary>
        /// Returns true whenever the key exists, even if the converted value is null; the
        /// conversion steps mirror GetValue.
        /// </summary>
        public bool TryGetValue(out object value)
        {
            lock (this.correctionSettings)
            {
                if (!this.correctionSettings.TryGetValue(this.propertyDescriptor.Key, out value))
                {
                    return false;
                }
            }


            value = this.propertyDescriptor.ConvertFromAppKitDictionary(this.correctionSettings, value);
            var valueType = value?.GetType();
            if (valueType != null && valueType != this.PropertyType && !this.PropertyType.IsAssignableFrom(valueType))
            {
                value = Convert.ChangeType(value, this.PropertyType);
            }

            return true;
        }

        public bool TryGetValue<T>(out T value)
        {
            value = default(T);
            object valueGen;
            if (this.TryGetValue(out valueGen))
            {
                value = (T)valueGen;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when a value was stored; false means a nested call, a validator
        /// rejection or a value equal to the current one, and none of these touches the dictionary
        /// or notifies.
        /// </summary>
        public bool SetValue(object newValue, bool notify = true)
        {
            if (this.IsReadOnly)
            {
                throw new Exception("Read only parameter");
            }

            if (this.valueIsChanging)
            {
                return false;
            }

            try
            {
                this.valueIsChanging = true;
                // Null is rejected only for value-type properties; for reference types it goes on
                // to the validator and can be stored.
                if (newValue == null && this.PropertyType.IsValueType)
                {
                    throw new ArgumentNullException(nameof(newValue));
                }

                if (newValue != null)
                {
                    var newValueType = newValue.GetType();
                    // Value types must match exactly: the int 1 passed to a double property
                    // throws, although reads convert freely. Reference types only need to be
                    // assignable.
                    if ((newValueType.IsValueType && newValueType != this.PropertyType)
                        || (!newValueType.IsValueType && !this.PropertyType.IsAssignableFrom(newValueType)))
                    {
                        throw new InvalidCastException($"newValue type doesn't match property type '{this.PropertyType}'");
                    }
                }

                if (this.propertyDescriptor.ValueValidator != null && !this.propertyDescriptor.ValueValidator.IsValid(this, newValue))
                {
                    return false;
                }

                var oldValue = default(object);
                var hasOldValue = false;
                // hasOldValue tracks key presence, so a stored null still counts as an old value
                // in the notification.
                if (this.HasValue)
                {
                    oldValue = this.GetValue();
                    hasOldValue = true;
                    if (oldValue != null)
                    {
                        // Equals catches equal primitives; for reference types the deep comparer
                        // also treats equal contents in different instances as unchanged. A null
                        // old value skips both checks, so it is always overwritten.
                        if (oldValue.Equals(newValue) || (!this.PropertyType.IsValueType && this.objectsComparer.Value.Compare(newValue, oldValue)))
                        {
                            return false;
                        }
                    }

                    if (oldValue != null && oldValue.GetType() != this.PropertyType && !this.PropertyType.IsAssignableFrom(oldValue.GetType()))
                    {
                        oldValue = Convert.ChangeType(oldValue, this.PropertyType);
                    }
                }

                lock (this.correctionSettings)
                {
                    // The stored form is whatever ConvertToAppKitDictionary produces, which is why
                    // every read converts back.
                    this.correctionSettings[this.propertyDescriptor.Key] = this.propertyDescriptor.ConvertToAppKitDictionary(this.correctionSettings, newValue);
                }

                if (notify)
                {
                    // Raised after the dictionary is updated, so handlers reading the parameter
                    // see the new value; hasNewValue is true even when newValue is null.
                    this.RaiseValueChanged(oldValue, hasOldValue, newValue, true);
                }

                return true;
            }
            finally
            {
                // Runs on every exit, including the exceptions thrown above, so a failed call
                // doesn't leave every later change returning false.
                this.valueIsChanging = false;
            }
        }

        public bool ResetDefaultValue()
        {
            // Returns true whenever a default exists, even if SetValue made no change because the
            // value already matched or the validator refused it; a read-only parameter throws from
            // SetValue.
            if (this.HasDefaultValue)
            {
                this.SetValue(this.GetDefaultValue());
                return true;
            }

            return false;
        }

        public bool RemoveValue(bool notify = true)
        {
            if (this.IsReadOnly)
            {
                throw new Exception("Read only parameter");
            }

            if (this.valueIsChanging)
            {
                return false;
            }

            try
            {
                this.valueIsChanging = true;
                object oldValue;
                bool hasOldValue;
                bool removed;
                lock (this.correctionSettings)
                {
                    // Reading and removing under one lock makes the reported old value the one
                    // actually removed.
                    hasOldValue = this.correctionSettings.TryGetValue(this.propertyDescriptor.Key, out oldValue);
                    removed = this.correctionSettings.Remove(this.propertyDescriptor.Key);
                }

                // A stored null is reported as null without conversion; otherwise it is converted
                // outside the lock, as in GetValue.
                if (oldValue != null)
                {
                    oldValue = this.propertyDescriptor.ConvertFromAppKitDictionary(this.correctionSettings, oldValue);
                    if (oldValue != null && oldValue.GetType() != this.PropertyType && !this.PropertyType.IsAssignableFrom(oldValue.GetType()))
                    {
                        oldValue = Convert.ChangeType(oldValue, this.PropertyType);
                    }
                }

                // Removing a missing key returns false and raises nothing.
                if (removed && notify)
                {
                    this.RaiseValueChanged(oldValue, hasOldValue, null, false);
                }

                return removed;
            }
            finally
            {
                this.valueIsChanging = false;
            }
        }

        public IAppKitValueValidator GetValueValidator()
        {
            return this.propertyDescriptor.ValueValidator.Validator;
        }

        /// <summary>
        /// The owner's handler runs before ValueChanged subscribers and gets the attached context
        /// as sender, while subscribers get this parameter; the event args are built only when
        /// someone listens.
        /// </summary>
        public void RaiseValueChanged(object oldValue, bool hasOldValue, object newValue, bool hasNewValue)
        {
            var handler = this.ValueChanged;
            if (this.notificationsHandler == null && handler == null)
            {
                return;
            }

            var eventArgs = new ValueChangedEventArgs(oldValue, hasOldValue, newValue, hasNewValue);

            if (this.notificationsHandler != null)
            {
                this.notificationsHandler(this.correctionsParameters, eventArgs);
            }

            handler?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Replaces any earlier handler, so only one owner is notified at a time.
        /// </summary>
        internal void AttachNotificationHandler(CorrectionSettingsService.NotificationHandler handler, ICorrectionsParameters context)
        {
            this.notificationsHandler = handler;
            this.correctionsParameters = context;
        }

        #endregion
    }
}
