/*
 * Builds a value lazily for a dynamic payload entry. GetValue starts from either a field or
 * property read on the instance or the instance itself. If a path is set, it then resolves that
 * name on the result. Finally it passes the value through the optional converter. The dynamic
 * payload aspects create one GetterObject per instance and register its GetValue as the getter
 * that GetAnalyticsPayload runs.
 */
using System;
using System.Reflection;
using Solvanex.Analytics.Interfaces;
using Solvanex.Analytics.Log;
using PostSharp.Patterns.Contracts;
using PostSharp.Reflection;

namespace Solvanex.Analytics.Attributes
{
    internal class GetterObject
    {
        private readonly LocationInfo locationInfo;
        private readonly object instance;
        private readonly string path;
        private readonly IAnalyticsValueConverter converter;
        private readonly object parameter;
        /// <summary>
        /// Set only while this getter reads a target's payload, so a nested call of the same getter
        /// can detect the re-entry.
        /// </summary>
        private bool readingPayload;

        public GetterObject([NotNull] object instance, string path, Type converterType, object parameter)
        {
            this.instance = instance;
            this.path = path;
            // The converter is created once per getter; a type that is not an
            // IAnalyticsValueConverter fails here with an InvalidCastException.
            this.converter = converterType != null ? (IAnalyticsValueConverter)Activator.CreateInstance(converterType) : null;
            this.parameter = parameter;
        }

        public GetterObject([NotNull] LocationInfo locationInfo, object instance, string path, Type converterType, object parameter)
            : this(instance, path, converterType, parameter)
        {
            this.locationInfo = locationInfo;
        }

        internal object GetValue()
        {
            // Example: a LocationInfo for property Size on an instance with no path returns that
            // instance's current Size.
            var value = locationInfo != null ? locationInfo.GetValue(instance) : instance;

            if (!string.IsNullOrEmpty(path))
            {
                value = InternalGetValue(value);
            }

            // The converter also receives null values and gets the same parameter on every call.
            return converter != null ? converter.Convert(value, parameter) : value;
        }

        /// <summary>
        /// Lookup order is public field, then public property, then the object's own analytics
        /// payload; a null target yields null.
        /// </summary>
        private object InternalGetValue(object target)
        {
            if (target == null)
            {
                return null;
            }

            var type = target.GetType();

            // Type.GetField(string) matches only public fields, with case-sensitive names.
            var fieldInfo = type.GetField(path);
            if (fieldInfo != null)
            {
                return fieldInfo.GetValue(target);
            }

            // Properties are tried only when no public field has the name, so a field shadows a
            // property of the same name.
            var propertyInfo = type.GetProperty(path);
            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(target, null);
            }

            var optics2Object = target as IAnalyticsObject;
            if (optics2Object != null)
            {
                // Reading the payload runs every dynamic getter again, this one included; the
                // nested run of this getter yields null, and the outer run overwrites it.
                if (readingPayload)
                {
                    return null;
                }

                object value;
                readingPayload = true;
                try
                {
                    // A key absent from the payload falls through to the warning below.
                    if (optics2Object.GetAnalyticsPayload().TryGetValue(path, out value))
                    {
                        return value;
                    }
                }
                finally
                {
                    readingPayload = false;
                }
            }

            // A miss returns the target unchanged rather than null. For example, path "Count" on a
            // plain string logs a warning and yields the string itself.
            Log.AnalyticsLogExtension.Analytics(PelveNex.Logger.Extension.Log.Helper).Warn("Couldn't find '{0}' in object of type '{1}'", path, type);
            return target;
        }
    }
}
