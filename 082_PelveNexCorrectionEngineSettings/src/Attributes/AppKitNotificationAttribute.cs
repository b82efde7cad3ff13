/*
 * Marks a method as reacting to one property of a correction settings interface, and a method may
 * carry several of these. The Type constructor checks by reflection that the type implements
 * IBaseCorrection and has that property with both a getter and a setter. It then keeps only the
 * type's full name and the property name. The string constructor takes the full name as given and
 * checks only that both strings are non-empty.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System;
using System.Reflection;

namespace PelveNex.CorrectionEngine.Settings.Attributes
{

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public class AppKitNotificationAttribute : Attribute
    {

        public AppKitNotificationAttribute(Type sourceCorrectionSettingsInterface, string sourcePropertyName)
        {
            if (sourceCorrectionSettingsInterface == null)
            {
                throw new ArgumentNullException("sourceCorrectionSettingsInterface");
            }

            // GetInterface matches by full name among the interfaces a type implements. Because an
            // interface doesn't list itself, passing typeof(IBaseCorrection) fails here.
            if (sourceCorrectionSettingsInterface.GetInterface(typeof(IBaseCorrection).FullName) == null)
            {
                throw new InvalidCastException("sourceCorrectionSettingsInterface must implement IBaseCorrection");
            }

            if (string.IsNullOrEmpty(sourcePropertyName))
            {
                throw new ArgumentNullException("sourcePropertyName");
            }

            PropertyInfo propertyInfo = sourceCorrectionSettingsInterface.GetProperty(sourcePropertyName);
            // GetProperty searches public members, so a private property or a get-only property
            // ends in TypeLoadException.
            if (propertyInfo == null || propertyInfo.CanRead == false || propertyInfo.CanWrite == false)
            {
                throw new TypeLoadException("Invalid property name or property is not readable/writeable");
            }

            this.SourceCorrectionFullName = sourceCorrectionSettingsInterface.FullName;
            this.SourcePropertyName = sourcePropertyName;
        }

        /// <summary>
        /// No reflection runs here, so the name and property are not checked against any type.
        /// </summary>
        public AppKitNotificationAttribute(string fullName, string sourcePropertyName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                throw new ArgumentNullException("fullName");
            }

            if (string.IsNullOrEmpty(sourcePropertyName))
            {
                throw new ArgumentNullException("sourcePropertyName");
            }

            this.SourceCorrectionFullName = fullName;
            this.SourcePropertyName = sourcePropertyName;
        }

        public string SourceCorrectionFullName { get; private set; }

        public string SourcePropertyName { get; private set; }

    }

}
