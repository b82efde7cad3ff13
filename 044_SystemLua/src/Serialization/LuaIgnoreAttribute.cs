namespace System.Lua.Serialization
{
	/// <summary>
	/// Instructs the serializer to ignore the decorated members.
	/// </summary>
	/// <example>
	/// <code source="..\..\..\Examples\LuaSerialization.cs" region="Attributes" language="CS" title="Usage sample"/>
	/// <code source="..\..\..\Examples\LuaSerialization.vb" region="Attributes" language="VBNET" title="Usage sample" />
	/// </example>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public sealed class LuaIgnoreAttribute : Attribute
	{
	}
}
