/*
 * Descriptor for enum properties that stores each value as the display name from its
 * AppKitEnumAttribute. The constructor builds a table from every enum value to its name. Both
 * conversion overrides search this table instead of calling the property's converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;

namespace PelveNex.CorrectionEngine.Settings.Descriptors
{

    class EnumCorrectionParameterDescriptor : CorrectionParameterDescriptor
    {
        private readonly Dictionary<Enum, string> enumCache = new Dictionary<Enum, string>();

        public EnumCorrectionParameterDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
            // The base constructor has already run, so its AppKitKeyAttribute requirement is
            // checked before this one.
            if (!propertyDescriptor.PropertyType.IsEnum || !(propertyDescriptor.Converter is AppKitEnumConverter))
            {
                throw new ArgumentException("Unsupported propertyDescriptor");
            }

            // initialize a cache of enum/string corect value for each enum value
            foreach (Enum value in System.Enum.GetValues(this.PropertyType).Cast<Enum>())
            {
                // AppKitEnumAttribute.GetValue throws for a member without the attribute, and Add
                // throws on a repeated value. Each member therefore needs its own underlying value
                // and its own attribute.
                this.enumCache.Add(value, AppKitEnumAttribute.GetValue(value));
            }
        }

        internal override object ConvertFromAppKitDictionary(IDictionary<string, object> settings, object value)
        {
            // Single throws InvalidOperationException when no name matches or when two members
            // share one name; for example, a stored name missing from the enum fails here.
            return this.enumCache.Single(x => x.Value.Equals(value)).Key;
        }

        internal override object ConvertToAppKitDictionary(IDictionary<string, object> settings, object value)
        {
            return this.enumCache.Single(x => x.Key.Equals(value)).Value;
        }


    }

}
