namespace PelveNex.CorrectionEngine.Corrections
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// This attribute allows the developer to announce the value
    /// of an enumeration.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EnumValueAttribute : DisplayNameAttribute
    {
        public EnumValueAttribute(String value)
            : base(value)
        {
        }

        /// <summary>
        /// Gets the stringified form stored for a defined enum value.
        /// </summary>
        /// <param name="enumValue">Enum value..</param>
        /// <returns>str value stored in the DisplayName</returns>
        public static String GetValue(Enum enumValue)
        {
            // Throws for null, for values not defined in the enum (including combined flag
            // values), and for members that lack the attribute. The first attribute found is
            // returned.
            if (enumValue == null)
            {
                throw new ArgumentNullException("enumValue");
            }

            Type type = enumValue.GetType();
            if (!type.IsEnumDefined(enumValue))
            {
                throw new ArgumentException(String.Format(
                    "'{0}' is not defined in '{1}'", enumValue.ToString(), type.FullName));
            }

            EnumValueAttribute[] attr = (EnumValueAttribute[])type.GetField(enumValue.ToString()).GetCustomAttributes(typeof(EnumValueAttribute), false);
            if (attr.Length == 0)
            {
                throw new InvalidOperationException("Type doesn't support this attribute");
            }

            return attr[0].DisplayName;
        }
    }
}
