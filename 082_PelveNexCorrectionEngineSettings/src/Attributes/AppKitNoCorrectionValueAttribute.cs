/*
 * Default-value attribute that holds a property's no-correction value, read through
 * DefaultValueAttribute.Value; a property carries at most one.
 */
using System;
using System.ComponentModel;

namespace PelveNex.CorrectionEngine.Settings.Attributes
{

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class AppKitNoCorrectionValueAttribute : DefaultValueAttribute
    {

        public AppKitNoCorrectionValueAttribute(object value)
            : base(value)
        {
        }

    }

}
