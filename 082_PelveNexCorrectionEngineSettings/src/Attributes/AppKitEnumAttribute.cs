/*
 * Attaches a display string to an enum member and reads it back. GetValue rejects null and
 * undefined values, finds the field named by the value, and returns the DisplayName of its
 * AppKitEnumAttribute.
 */
using System;
using System.ComponentModel;

namespace PelveNex.CorrectionEngine.Settings.Attributes
{

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class AppKitEnumAttribute : DisplayNameAttribute
    {

        public AppKitEnumAttribute(string value)
            : base(value)
        {
        }

        public static string GetValue(Enum enumValue)
        {
            if (enumValue == null)
            {
                throw new ArgumentNullException("enumValue");
            }

            Type type = enumValue.GetType();
            // This rejects values that name no member, such as an integer cast outside the enum or
            // an unlisted flag combination, before any field lookup.
            if (!type.IsEnumDefined(enumValue))
            {
                throw new ArgumentException(string.Format("'{0}' is not defined in '{1}'", enumValue, type.FullName));
            }

            AppKitEnumAttribute[] attributes = (AppKitEnumAttribute[])type.GetField(enumValue.ToString()).GetCustomAttributes(typeof(AppKitEnumAttribute), false);
            // A defined member without the attribute gives an empty array and fails here rather
            // than returning a name.
            if (attributes.Length == 0)
            {
                throw new InvalidOperationException("Type doesn't support this attribute");
            }

            return attributes[0].DisplayName;
        }

    }

}
