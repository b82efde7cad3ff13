using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using PelveNex.CorrectionEngine.Settings.Attributes;

namespace PelveNex.CorrectionEngine.Settings.Converters
{

    /// <summary>
    /// Converts an enum to and from the engine string given by AppKitEnumAttribute on each member.
    /// The settings descriptors pick enum properties carrying this converter (see
    /// CorrectionParameterDescriptorFactory).
    /// </summary>
    public class AppKitEnumConverter : EnumConverter
    {

        public AppKitEnumConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// A string is read as the AppKit value of a member, matched exactly; an unknown string
        /// throws.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = value as string;
            if (stringValue == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            foreach (FieldInfo field in this.EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attributes = (AppKitEnumAttribute[])field.GetCustomAttributes(typeof(AppKitEnumAttribute), false);
                if (attributes.Length != 0 && attributes[0].DisplayName == stringValue)
                {
                    return field.GetValue(null);
                }
            }

            throw new FormatException(string.Format("'{0}' is not an AppKit value of '{1}'", stringValue, this.EnumType.FullName));
        }

        /// <summary>
        /// To a string, the member's AppKit value is written (AppKitEnumAttribute.GetValue).
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum)
            {
                return AppKitEnumAttribute.GetValue((Enum)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

    }

}
