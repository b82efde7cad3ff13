// Stand-in for PostSharp (not served by NuGet): PostSharp.Patterns marker attributes (contracts, model, diagnostics, worksharing) and the namespaces the parts import; weaves nothing.
using System;
using PostSharp.Extensibility;

namespace PostSharp.Patterns.Contracts
{
    /// <summary>Marks a location that must not be null (checked only where the code checks it itself).</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>Marks a location that must not be null nor an empty string.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.ReturnValue, Inherited = true)]
    public sealed class RequiredAttribute : Attribute
    {
    }
}

namespace PostSharp.Patterns.Model
{
    /// <summary>Marks a type whose property changes are notified (raised elsewhere, not by this stand-in).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true)]
    public class NotifyPropertyChangedAttribute : Attribute
    {
    }

    /// <summary>The name some parts give to <see cref="NotifyPropertyChangedAttribute"/>.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true)]
    public sealed class INotifyPropertyChangedAttribute : NotifyPropertyChangedAttribute
    {
    }

    /// <summary>Marks a member the dependency analysis of property notification may skip.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event, Inherited = true)]
    public sealed class SafeForDependencyAnalysisAttribute : Attribute
    {
    }

    /// <summary>Marks a field or property that refers to an object it does not own.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public sealed class ReferenceAttribute : Attribute
    {
    }

    /// <summary>Marks a virtual method whose overrides must call the base method.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class MustCallBaseAttribute : Attribute
    {
    }
}

namespace PostSharp.Patterns.Diagnostics
{
    /// <summary>Marks a type or method whose calls are traced (or, with AttributeExclude, not traced).</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
    public sealed class LogAttribute : MulticastAttribute
    {
    }
}

namespace PostSharp.Patterns.Worksharing
{
    /// <summary>Marks a method or property accessor that runs under the object's lock.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = true)]
    public sealed class SynchronizationLockMethodAttribute : Attribute
    {
    }
}

// The parts import these namespaces without naming anything in them; each keeps one internal
// type so that the namespace exists in the assembly.
namespace PostSharp
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PostSharp.Patterns.Utilities
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PostSharp.Patterns.Threading
{
    internal static class NamespaceAnchor
    {
    }
}

namespace PostSharp.Patterns.Recording
{
    internal static class NamespaceAnchor
    {
    }
}
