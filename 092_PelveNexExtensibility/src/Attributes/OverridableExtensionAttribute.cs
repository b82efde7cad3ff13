namespace PelveNex.Extensibility.Attributes
{
    using System;

    /// <summary>
    /// Marks a module interface, and those of its members, whose implementation another module
    /// may override.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class OverridableExtensionAttribute : Attribute
    {
    }
}
