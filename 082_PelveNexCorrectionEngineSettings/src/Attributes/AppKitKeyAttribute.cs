/*
 * Marks a correction property with its AppKit key and key kind; the one-argument constructor sets
 * the kind to Setting. CorrectionParameterDescriptor requires exactly one of these on each
 * described property.
 */
using System;

namespace PelveNex.CorrectionEngine.Settings.Attributes
{

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class AppKitKeyAttribute : Attribute
    {

        public AppKitKeyAttribute(string key)
            : this(key, AppKitKeyType.Setting)
        {
        }

        public AppKitKeyAttribute(string key, AppKitKeyType type)
        {
            this.Key = key;
            this.KeyType = type;
        }

        public string Key { get; private set; }

        public AppKitKeyType KeyType { get; private set; }

    }

}
