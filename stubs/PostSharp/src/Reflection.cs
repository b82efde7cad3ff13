// Stand-in for PostSharp (not served by NuGet): PostSharp.Reflection location and object-construction descriptors; weaves nothing.
using System;
using System.Reflection;

namespace PostSharp.Reflection
{
    /// <summary>A field or a property, read the same way.</summary>
    public sealed class LocationInfo
    {
        private readonly FieldInfo field;
        private readonly PropertyInfo property;

        public LocationInfo(FieldInfo field)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            this.field = field;
        }

        public LocationInfo(PropertyInfo property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
        }

        /// <summary>Reads the location on <paramref name="instance"/> (null for a static one).</summary>
        public object GetValue(object instance)
        {
            return field != null ? field.GetValue(instance) : property.GetValue(instance, null);
        }
    }

    /// <summary>A constructor call with its arguments, used to add a custom attribute.</summary>
    public sealed class ObjectConstruction
    {
        public ObjectConstruction(ConstructorInfo constructor, params object[] constructorArguments)
        {
            if (constructor == null)
            {
                throw new ArgumentNullException("constructor");
            }

            Constructor = constructor;
            ConstructorArguments = constructorArguments ?? new object[0];
        }

        public ConstructorInfo Constructor { get; private set; }

        public object[] ConstructorArguments { get; private set; }
    }
}
