#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;
using PelveNex.DataBinding.Base;

namespace System.Lua.Serialization
{
	/// <summary>
	/// Instructs the serializer on how to treat a specific type, it can be decorated on an interface and it
	/// will apply to all implementing types.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes", Justification = "To define base behavior, a custom attribute may not want to need to use this attribute.")]
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	[SuppressMessage("Microsoft.Shared", "CA1001", Justification = "The cache is static.")]
	public class LuaSerializationTypeAttribute : Attribute
	{
		/// <summary>
		/// Maps each queried type to its serialization kind, Unknown included, so reflection runs
		/// at most once per type.
		/// </summary>
		private static readonly SafeDictionary<Type, LuaSerializationTypes> attributesCache = new SafeDictionary<Type, LuaSerializationTypes>();

		/// <summary>
		/// Initializes a new instance of the <see cref="LuaSerializationTypeAttribute"/>
		/// class with the specified serialization type.
		/// </summary>
		/// <param name="type">The serialization type.</param>
		public LuaSerializationTypeAttribute(LuaSerializationTypes type)
		{
			SerializationType = type;
		}

		/// <summary>
		/// Gets the serialization type.
		/// </summary>
		public LuaSerializationTypes SerializationType { get; private set; }

		/// <summary>
		/// Reads the serialization type from type.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <returns>Serialization type.</returns>
		public static LuaSerializationTypes ReadFromType(Type type)
		{
			if (type == null)
			{
				throw new NullReferenceException("type");
			}

			var serializationType = LuaSerializationTypes.Unknown;

			// Lock-free read first; the locks are taken only on a cache miss.
			if (!attributesCache.TryGetValue(type, out serializationType))
			{
				using (attributesCache.SyncLock.ReadUpgradableLock())
				{
					using (attributesCache.SyncLock.WriteLock())
					{
						// Checked again under the write lock, since another thread may have added
						// the type after TryGetValue missed.
						if (!attributesCache.ContainsKey(type))
						{
							// inherit true also finds the attribute on base classes; AllowMultiple
							// false leaves at most one instance, the most derived.
							var attributeInstances = type.GetCustomAttributes(typeof(LuaSerializationTypeAttribute), true);
							if (attributeInstances.Length != 0)
							{
								serializationType = ((LuaSerializationTypeAttribute)attributeInstances[0]).SerializationType;
							}

							// Unknown is cached as well, so types without the attribute are not
							// inspected again.
							attributesCache.Add(type, serializationType);
						}
					}
				}
			}

			return serializationType;
		}

		#region Messages

		/// <summary>
		/// Describes how a type should be handled in the serialization process.
		/// </summary>
		public enum LuaSerializationTypes
		{
			/// <summary>
			/// No instruction provided, type will be handled by inspection.
			/// </summary>
			Unknown,

			/// <summary>
			/// The type expects a value with a literal source code representation.
			/// </summary>
			Literal,

			/// <summary>
			/// The type expects a class instance.
			/// </summary>
			Class,

			/// <summary>
			/// The type is an array.
			/// </summary>
			Array,

			/// <summary>
			/// The type is a dictionary.
			/// </summary>
			Dictionnary,
		}
		#endregion
	}
}
