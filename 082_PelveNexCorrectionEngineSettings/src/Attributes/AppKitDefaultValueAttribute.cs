/*
 * Marks a property's default value with its own DefaultValueAttribute subtype, allowed once per
 * property and not inherited.
 */
using System;
using System.ComponentModel;

namespace PelveNex.CorrectionEngine.Settings.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class AppKitDefaultValueAttribute : DefaultValueAttribute
    {
        public AppKitDefaultValueAttribute(object value)
            : base(value)
        {
        }
    }
}
