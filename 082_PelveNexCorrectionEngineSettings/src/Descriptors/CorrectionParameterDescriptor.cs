/*
 * Wraps one PropertyDescriptor of a correction type. At construction it caches the property's
 * name, types, read-only flag, AppKit key and key kind, along with the AppKit attributes that give
 * its default value, validator, activation and no-correction value. ConvertToAppKitDictionary and
 * ConvertFromAppKitDictionary move a value between its property form and its stored form through
 * the property's TypeConverter. Each passes the converter a CorrectionParameterDescriptorContext
 * that carries the settings dictionary. Both methods are virtual so that
 * EnumCorrectionParameterDescriptor can replace them with its name table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;

namespace PelveNex.CorrectionEngine.Settings.Descriptors
{

    class CorrectionParameterDescriptor
    {

        /// <summary>
        /// The descriptor is kept so that each conversion reads the current Converter and can hand
        /// the descriptor on in the context.
        /// </summary>
        private readonly PropertyDescriptor propertyDescriptor;

        public CorrectionParameterDescriptor(PropertyDescriptor propertyDescriptor)
        {
            if (propertyDescriptor == null)
            {
                throw new ArgumentNullException("propertyDescriptor");
            }

            this.propertyDescriptor = propertyDescriptor;

            this.Name = this.propertyDescriptor.Name;
            this.ComponentType = this.propertyDescriptor.ComponentType;
            this.PropertyType = this.propertyDescriptor.PropertyType;
            this.IsReadOnly = this.propertyDescriptor.IsReadOnly;

            // get the AppKitKeyAttribute to further AppKit interaction
            AppKitKeyAttribute keyAttribute = propertyDescriptor.Attributes.OfType<AppKitKeyAttribute>().Single();
            // The Single call above throws InvalidOperationException when the property has no
            // AppKitKeyAttribute, so every described property needs exactly one.
            this.Key = keyAttribute.Key;
            this.KeyType = keyAttribute.KeyType;

            // get the default value, validator if any
            this.DefaultValue = propertyDescriptor.Attributes.OfType<AppKitDefaultValueAttribute>().FirstOrDefault();
            this.ValueValidator = propertyDescriptor.Attributes.OfType<AppKitValueValidatorAttribute>().FirstOrDefault();
            this.CorrectionActivation = propertyDescriptor.Attributes.OfType<AppKitCorrectionActivationAttribute>().FirstOrDefault();
            // Each of these lookups yields null when its attribute is absent, so callers must
            // check these properties before using them.
            this.NoCorrectionValue = propertyDescriptor.Attributes.OfType<AppKitNoCorrectionValueAttribute>().SingleOrDefault();

            // for further validation
            this.Attributes = propertyDescriptor.Attributes.OfType<Attribute>().ToArray();
        }

        public string Name { get; private set; }

        public Type ComponentType { get; private set; }

        public Type PropertyType { get; private set; }

        public bool IsReadOnly { get; private set; }


        public string Key { get; private set; }

        public AppKitKeyType KeyType { get; private set; }

        public AppKitDefaultValueAttribute DefaultValue { get; private set; }

        public AppKitValueValidatorAttribute ValueValidator { get; private set; }

        public AppKitCorrectionActivationAttribute CorrectionActivation { get; private set; }

        public AppKitNoCorrectionValueAttribute NoCorrectionValue { get; private set; }

        /// <summary>
        /// Holds a copy of all the property's attributes, taken once at construction.
        /// </summary>
        public IEnumerable<Attribute> Attributes { get; private set; }

        /// <summary>
        /// The value comes back unchanged unless the property's converter can turn it into the
        /// engine's Dictionary type. Conversion uses the invariant culture, so the stored form
        /// doesn't depend on the current thread's culture.
        /// </summary>
        internal virtual object ConvertToAppKitDictionary(IDictionary<string, object> settings, object value)
        {
            CorrectionParameterDescriptorContext context = new CorrectionParameterDescriptorContext(settings, this.propertyDescriptor);

            // Check if type converter exist and convert field content to a Dictionary type
            if (
                this.propertyDescriptor.Converter != null &&
                this.propertyDescriptor.Converter.CanConvertTo(context, typeof(Dictionary)))
            {
                value = this.propertyDescriptor.Converter.ConvertTo(context, CultureInfo.InvariantCulture, value, typeof(Dictionary));
            }

            return value;
        }

        /// <summary>
        /// A null value is returned as it is.
        /// </summary>
        internal virtual object ConvertFromAppKitDictionary(IDictionary<string, object> settings, object value)
        {
            // Creates a new context on each call so that the converter sees the settings
            // dictionary passed in right now.
            CorrectionParameterDescriptorContext context = new CorrectionParameterDescriptorContext(settings, this.propertyDescriptor);

            // Convert content to raw data when the type converter supports it
            if (
                this.propertyDescriptor.Converter != null && value != null &&
                this.propertyDescriptor.Converter.CanConvertFrom(context, value.GetType()))
            {
                // The converter is asked about the value's runtime type. A type it doesn't accept
                // passes through as it is, using the invariant culture as in the opposite
                // direction.
                value = this.propertyDescriptor.Converter.ConvertFrom(context, CultureInfo.InvariantCulture, value);
            }

            return value;
        }

    }

}
