// Stand-in for PostSharp (not served by NuGet): PostSharp.Extensibility multicast attributes and the build environment; weaves nothing.
using System;

namespace PostSharp.Extensibility
{
    /// <summary>Base of attributes that the weaver spreads over the members they match.</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public abstract class MulticastAttribute : Attribute
    {
        /// <summary>Removes this attribute from a target that received it from a wider one.</summary>
        public bool AttributeExclude { get; set; }
    }

    [Flags]
    public enum MulticastTargets
    {
        Default = 0,
        Class = 1,
        Struct = 2,
        Interface = 16,
        Field = 32,
        Property = 512,
    }

    public enum MulticastInheritance
    {
        None,
        Strict,
    }

    /// <summary>Says on which elements a multicast attribute may be applied.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MulticastAttributeUsageAttribute : Attribute
    {
        public MulticastAttributeUsageAttribute(MulticastTargets validOn)
        {
            ValidOn = validOn;
        }

        public MulticastTargets ValidOn { get; private set; }

        public bool AllowMultiple { get; set; }

        public MulticastInheritance Inheritance { get; set; }
    }

    /// <summary>The project being built.</summary>
    public interface IProject
    {
        /// <summary>Expands build properties such as "{$Name}" in <paramref name="expression"/>.</summary>
        string EvaluateExpression(string expression);
    }

    /// <summary>The build-time environment of the weaver.</summary>
    public interface IPostSharpEnvironment
    {
        IProject CurrentProject { get; }
    }

    public static class PostSharpEnvironment
    {
        /// <summary>The build environment; null outside a build, which is always the case here.</summary>
        public static IPostSharpEnvironment Current
        {
            get { return null; }
        }
    }
}
