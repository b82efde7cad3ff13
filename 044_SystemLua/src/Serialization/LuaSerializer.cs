using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Lua.Converters;
using LuaInterface;

namespace System.Lua.Serialization
{
	/// <summary>
	/// Represents a serializer class used to serialize and deserialize. NET objects to/from <see cref="Lua"/> tables.
	/// </summary>
	public static class LuaSerializer
	{
		#region Serialization

		/// <summary>
		/// Serializes an object with the specified variable name.
		/// </summary>
		/// <param name="writer">The <see cref="LuaWriter"/> to write to.</param>
		/// <param name="variableName">The name of the Lua variable.</param>
		/// <param name="value">Value to serialize.</param>
		/// <example>
		/// <code source="..\..\..\Examples\LuaSerialization.cs" region="Serialization.Serialize Method" language="CS" title="Usage sample"/>
		/// <code source="..\..\..\Examples\LuaSerialization.vb" region="Serialization.Serialize Method" language="VBNET" title="Usage sample" />
		/// </example>
		/// <exception cref="System.ArgumentNullException">thrown when a value is null.</exception>
		/// <exception cref="System.ArgumentException">thrown when a non-serializable type is used, for example a <c>LuaInterface.LuaTable</c>.</exception>
		/// <exception cref="CouldNotInterpretException"><paramref name="variableName"/> could not be interpreted as a valid Lua variable name.</exception>
		/// <remarks>Make sure you have access to the <paramref name="writer"/> before attempting to serialize.</remarks>
		public static void Serialize(LuaWriter writer, string variableName, object value)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if (variableName == null)
			{
				throw new ArgumentNullException("variableName");
			}

			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			writer.WriteStartAssignment(variableName);
			SerializeValue(writer, value);
			writer.WriteEndAssignment();
		}

		private static void SerializeValue(LuaWriter writer, object value)
		{
			if (value == null)
			{
				SerializeLiteral(writer, null);
				return;
			}

			var targetType = value.GetType();
			var attributedType = LuaSerializationTypeAttribute.ReadFromType(targetType);

			if (attributedType == LuaSerializationTypeAttribute.LuaSerializationTypes.Literal || targetType.IsLiteral())
			{
				SerializeLiteral(writer, value);
				return;
			}

			if (attributedType == LuaSerializationTypeAttribute.LuaSerializationTypes.Dictionnary || targetType.IsDictionary())
			{
				SerializeDictionary(writer, value);
				return;
			}

			if (attributedType == LuaSerializationTypeAttribute.LuaSerializationTypes.Array || targetType.IsArray)
			{
				SerializeArray(writer, value);
				return;
			}

			if (attributedType == LuaSerializationTypeAttribute.LuaSerializationTypes.Class || targetType.IsClass)
			{
				SerializeClass(writer, value);
			}
		}

		private static void SerializeLiteral(LuaWriter writer, object value)
		{
			writer.WriteLiteralExpression(value);
		}

		private static void SerializeDictionary(LuaWriter writer, object value)
		{
			writer.WriteStartTable();
			foreach (DictionaryEntry item in (IDictionary)value)
			{
				writer.WriteStartTableField(item.Key);
				SerializeValue(writer, item.Value);
				writer.WriteEndTableField();
			}

			writer.WriteEndTable();
		}

		private static void SerializeArray(LuaWriter writer, object value)
		{
			writer.WriteStartTable();
			foreach (object arrayElement in (IEnumerable)value)
			{
				writer.WriteStartTableField();
				SerializeValue(writer, arrayElement);
				writer.WriteEndTableField();
			}

			writer.WriteEndTable();
		}

		private static void SerializeClass(LuaWriter writer, object value)
		{
			var targetType = value.GetType();

			writer.WriteStartTable();
			foreach (var propertyInfo in targetType.GetProperties().OrderBy((propertyInfo) => { return propertyInfo.Name; }))
			{
				if (propertyInfo.GetCustomAttributes(typeof(LuaIgnoreAttribute), true).Any() || propertyInfo.GetIndexParameters().Length > 0)
				{
					continue;
				}

				var propertyValue = propertyInfo.GetValue(value, null);

				if (propertyValue == null)
				{
					continue;
				}

				writer.WriteStartTableField(propertyInfo.Name);
				SerializeValue(writer, propertyValue);
				writer.WriteEndTableField();
			}

			writer.WriteEndTable();
		}
		#endregion

		#region Deserialization

		/// <summary>
		/// Deserializes an object with the specified variable name.
		/// </summary>
		/// <typeparam name="T">The type of the deserialized value.</typeparam>
		/// <param name="luaReader">The <see cref="LuaReader"/> to read from.</param>
		/// <param name="variableName">The name of the Lua variable.</param>
		/// <returns>A deserialized value.</returns>
		/// <example>
		/// <code source="..\..\..\Examples\LuaSerialization.cs" region="Serialization.Deserialize Method" language="CS" title="Usage sample"/>
		/// <code source="..\..\..\Examples\LuaSerialization.vb" region="Serialization.Deserialize Method" language="VBNET" title="Usage sample" />
		/// </example>
		/// <exception cref="System.ArgumentNullException">thrown when a value is null.</exception>
		/// <exception cref="System.ArgumentException">thrown when a non-deserializable type is used.</exception>
		/// <exception cref="CouldNotInterpretException"><paramref name="variableName"/> could not be interpreted as a valid Lua variable name.</exception>
		/// <remarks>Make sure you have read access to the <paramref name="luaReader"/> context for the <paramref name="variableName"/> before attempting to deserialize.</remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1004", Justification = "Type parameter is required for deserialization as it cannot be inferred from the Lua representation.")]
		public static T Deserialize<T>(LuaReader luaReader, string variableName)
		{
			if (luaReader == null)
			{
				throw new ArgumentNullException("luaReader");
			}

			if (variableName == null)
			{
				throw new ArgumentNullException("variableName");
			}

			var variable = luaReader[variableName];
			return (T)DeserializeValue(variable, typeof(T));
		}

		private static object DeserializeValue(object value, Type targetType)
		{
			if (value == null)
			{
				return null;
			}

			var type = value.GetType();

			var luaTable = value as LuaTable;
			if (luaTable != null)
			{
				return DeserializeLuaTable(luaTable, targetType);
			}

			if (targetType == type || type.IsSubclassOf(targetType))
			{
				return value;
			}

			ILuaTypeConverter converter = LuaTypeDescriptor.GetConverter(value);
			if (converter != null && converter.CanConvertTo(targetType))
			{
				return converter.ConvertTo(value, targetType);
			}

			converter = LuaTypeDescriptor.GetConverter(targetType);
			if (converter != null && converter.CanConvertFrom(value.GetType()))
			{
				return converter.ConvertFrom(value);
			}

			throw new ArgumentException(Strings.ValueTypeMismatchMessage, "value");
		}

		private static object DeserializeLuaTable(LuaTable table, Type targetType)
		{
			var attributedType = LuaSerializationTypeAttribute.ReadFromType(targetType);

			if (attributedType == LuaSerializationTypeAttribute.LuaSerializationTypes.Unknown)
			{
				if (targetType.IsArray)
				{
					attributedType = LuaSerializationTypeAttribute.LuaSerializationTypes.Array;
				}
				else if (targetType.IsDictionary())
				{
					attributedType = LuaSerializationTypeAttribute.LuaSerializationTypes.Dictionnary;
				}
				else if (targetType.IsClass)
				{
					attributedType = LuaSerializationTypeAttribute.LuaSerializationTypes.Class;
				}
			}

			switch (attributedType)
			{
				case LuaSerializationTypeAttribute.LuaSerializationTypes.Array:
					return DeserializeArray(table, targetType);

				case LuaSerializationTypeAttribute.LuaSerializationTypes.Dictionnary:
					return DeserializeDictionary(table, targetType);

				case LuaSerializationTypeAttribute.LuaSerializationTypes.Class:
					if (targetType == typeof(object))
					{
						if (table.IsArray())
						{
							targetType = System.Array.CreateInstance(typeof(object), 0).GetType();
							return GetTypedArray(DeserializeArray(table, targetType) as object[]);
						}

						if (table.IsDictionnary<string, object>())
						{
							targetType = typeof(Dictionary<string, object>);
							return DeserializeDictionary(table, targetType);
						}
					}

					return DeserializeClass(table, targetType);

				default:
					throw new ArgumentException(Strings.ValueTypeMismatchMessage, "targetType");
			}
		}

		private static object DeserializeArray(LuaTable table, Type targetType)
		{
			var elementType = targetType.GetElementType();
			var collection = new ArrayList(table.Keys.Count);

			foreach (DictionaryEntry entry in table)
			{
				collection.Add(DeserializeValue(entry.Value, elementType));
			}

			var array = collection.ToArray(elementType);
			return array;
		}

		private static object DeserializeDictionary(LuaTable table, Type targetType)
		{
			var dictionary = (IDictionary)Activator.CreateInstance(targetType);
			var dictionaryGenericInterface = targetType.GetInterface("IDictionary`2");
			var dictionaryKeyType = dictionaryGenericInterface.GetGenericArguments()[0];
			var dictionaryValueType = dictionaryGenericInterface.GetGenericArguments()[1];
			foreach (DictionaryEntry entry in table)
			{
				if (entry.Key.GetType() == dictionaryKeyType || LuaTypeDescriptor.GetConverter(entry.Key).CanConvertTo(dictionaryKeyType))
				{
					dictionary.Add(DeserializeValue(entry.Key, dictionaryKeyType), DeserializeValue(entry.Value, dictionaryValueType));
				}
			}

			return dictionary;
		}

		private static object DeserializeClass(LuaTable table, Type targetType)
		{
			var classInstance = Activator.CreateInstance(targetType);
			foreach (DictionaryEntry entry in table)
			{
				var key = entry.Key as string;
				if (key == null)
				{
					continue;
				}

				var propertyInfo = targetType.GetProperty(key);
				if (propertyInfo != null)
				{
					propertyInfo.SetValue(classInstance, DeserializeValue(entry.Value, propertyInfo.PropertyType), null);
				}
			}

			return classInstance;
		}

		private static Array GetTypedArray(object[] objectsArray)
		{
			if (objectsArray == null || objectsArray.Length == 0 || objectsArray.Any(item => item == null || item.GetType() != objectsArray[0].GetType()))
			{
				return objectsArray;
			}

			Array array = System.Array.CreateInstance(objectsArray[0].GetType(), objectsArray.Length);
			objectsArray.CopyTo(array, 0);
			return array;
		}
		#endregion
	}
}
