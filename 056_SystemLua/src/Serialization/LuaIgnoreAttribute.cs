/*
 * An attribute allowed only on properties and inherited by overriding properties.
 */
namespace System.Lua.Serialization
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class LuaIgnoreAttribute : Attribute { }
}
