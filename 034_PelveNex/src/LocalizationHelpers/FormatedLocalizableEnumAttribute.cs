using System;

namespace PelveNex.LocalizationHelpers
{
    /// <summary>
    /// Extends Support for complex formating in enum values. 
    /// The output is a DescriptionAttribute, and thus the enum will be automatically supported by the LocalizedEnumConverter class.
    /// </summary>
    /// <example>
    /// 
    ///     public enum ComplexEnum {
    ///         [FormatedLocalizableEnum("Line1{0}Line2{0}Line3", FormatedLocalizableEnumAttribute.Formatter.NewLine)]
    ///         Flag1,
    ///         
    ///         [FormatedLocalizableEnum("Some_{0} are {1}_y", FormatedLocalizableEnumAttribute.Formatter.NewLine, "numbers", "cool")]
    ///         Flag2,
    ///         
    ///         // example with localization from a resx file:
    ///         [FormatedLocalizableEnum(EnumViewerResources.KeyWords_Upload_Dialog_SettingsText, EnumViewerResources.NewLine, EnumViewerResources.EnumNameTag, EnumViewerResources.UploadAsTag)]
    ///         Flag3
    ///     }
    ///     
    /// 
    /// </example>
    public class FormatedLocalizableEnumAttribute : LocalizableEnumAttribute
    {
        #region Constructor
        /// <summary>
        /// Constructor.
        /// Generates the final string for the description.
        /// </summary>
        /// <remarks>
        /// This enables trivial support for complex formating in enum values. The output is a DescriptionAttribute, and thus the enum will been automaticly supported by the LocalizedEnumConverter class.
        /// </remarks>
        /// <param name="format">Format base for the description. Please note that NewLine is an os used, not an \n</param>
        /// <param name="args">Values to insert in the description</param>
        public FormatedLocalizableEnumAttribute(string format, params object[] args)
            : base(null)
        {
            // A null args array, or a null element in it, throws NullReferenceException here.
            for (int i = 0; i < args.Length; i++)
            {
                // Formatter placeholders are replaced by their text before formatting. Other
                // arguments are passed through to string.Format unchanged.
                if (args[i].GetType().Equals(typeof(Formatter)))
                {
                    args[i] = ConvertFormatter((Formatter)args[i]);
                }
            }
            // The text is built once, in the constructor, using the format culture current at that
            // moment. The base DescriptionAttribute is given null and its value is never used.
            description = string.Format(format, args);
        }
        #endregion

        #region Description implementation 
        /// <summary>
        /// Gets the description stored in this attribute.
        /// </summary>
        /// <value>The description stored in this attribute.</value>
        public override string Description
        {
            get
            {
                return description;
            }
        }
        #endregion

        #region DescriptionAttribute implementation
        private readonly string description;

        #endregion

        #region Formatter Enums
        /// <summary>
        /// Valid Formatter values
        /// </summary>
        public enum Formatter
        {
            /// <summary>
            /// Precises to UI usage that the enum value will be multiline and therefore, each flag will take one line or so and indent it.
            /// </summary>
            NewLine
        }
        #endregion

        #region private methods
        /// <summary>
        /// Converts a formater to its string value
        /// </summary>
        /// <param name="formatter">Formater to convert.</param>
        /// <returns>The string value corresponding to the Formatter</returns>
        private string ConvertFormatter(Formatter formatter)
        {
            switch (formatter)
            {
                case Formatter.NewLine:
                    // Environment.NewLine depends on the platform; on Windows it is the
                    // two-character CR LF sequence.
                    return Environment.NewLine;
                default:
                    throw new NotSupportedException(string.Format("Formatter {0} is not supported", formatter));
            }
        }
        #endregion
    }


}
