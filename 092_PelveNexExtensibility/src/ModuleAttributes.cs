namespace PelveNex.Extensibility
{
    using System;

    /// <summary>
    /// Marks a module interface whose implementations are shared by every caller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class SharedAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a class whose attributes are inherited by the classes that derive from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class HasInheritedAttributeAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a shared module class whose one instance is the one every caller gets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class MakeTrueSharedModuleAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a module that the program runs as a service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a module class that is created on first use, not when the catalog is composed
    /// (written as <c>[Lazy, Shared]</c> beside <see cref="SharedAttribute"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class LazyAttribute : Attribute
    {
    }
}
