using System;
using System.ComponentModel;

namespace PelveNex.LocalizationHelpers
{
    /// <summary>
    /// Attribute to make assist localization in enums.
    /// The description is automatically considered by the LocalizedEnumConverter.
    /// </summary>
    /// <example>
    /// 
    ///     public enum MyEnumWithLocalization
    ///     {
    ///         [LocalizableEnum("Network")]
    ///         NetworkOnly =
    ///             DeviceTypeEnum.DeviceTypeNetwork,
    ///         [LocalizableEnum("Usb")]
    ///         UsbOnly =
    ///             DeviceTypeEnum.DeviceTypeUSB,
    ///         [LocalizableEnum("Web")]
    ///         WebOnly =
    ///             DeviceTypeEnum.DeviceTypeWeb,
    ///         [LocalizableEnum("secondary")]
    ///         Secondary =
    ///             DeviceTypeEnum.DeviceTypeSecondary,
    ///         [LocalizableEnum("virtual")]
    ///         Virtual =
    ///             DeviceTypeEnum.DeviceTypeVirtual,
    ///         [LocalizableEnum("others")]
    ///         Others =
    ///             DeviceTypeEnum.DeviceTypeOthers
    ///     } 
    /// 
    /// </example>
    [Localizable(true)]
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LocalizableEnumAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizableEnumAttribute"/> class.
        /// </summary>
        /// <param name="description">Description of a single value of an enum.</param>
        public LocalizableEnumAttribute(string description)
            : base(description)
        {
        }
    }
}
