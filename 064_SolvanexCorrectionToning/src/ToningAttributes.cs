// Marker attributes that the toning classes carry and that no part defines: nothing reads them at
// run time. They hold the values their users give (segment, reactive flag, platforms, inheritance).
using System;

namespace PelveNex.Reactive
{
    /// <summary>The licence segment a class is activated for.</summary>
    public enum Segments
    {
        Default,
        IndividualOrMultipack
    }

    /// <summary>When a class follows activation changes.</summary>
    public enum StaticReactiveFlag
    {
        Shared,
        Always
    }

    /// <summary>Marks a class as an extension of the program; inherited unless disabled.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LandeZaExtensionAttribute : Attribute
    {
        public bool DisableInheritance { get; set; }
    }

    /// <summary>Names the licence segment and the reactive flag of a class.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LandeZaActivateAttribute : Attribute
    {
        public Segments SegmentKey { get; set; }

        public StaticReactiveFlag ReactiveFlag { get; set; }
    }
}

namespace Solvanex.Correction.Toning
{
    /// <summary>The platforms a class is built for.</summary>
    [Flags]
    public enum Platforms
    {
        Win = 1,
        Mac = 2
    }

    /// <summary>Names the platforms of a feature class.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LandeZaGlueAttribute : Attribute
    {
        public Platforms Components { get; set; }

        public bool AttributesOnly { get; set; }
    }

    /// <summary>What derived classes inherit from a class.</summary>
    public enum MultiplyInheritTypes
    {
        ExportOnly
    }

    /// <summary>Says what derived classes inherit from a class (its export only).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MultiplyInheritAttribute : Attribute
    {
        public MultiplyInheritAttribute(MultiplyInheritTypes types)
        {
            Types = types;
        }

        public MultiplyInheritTypes Types { get; private set; }
    }
}
