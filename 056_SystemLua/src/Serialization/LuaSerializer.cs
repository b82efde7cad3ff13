/*
 * Turns .NET object graphs into Lua assignment text through a LuaWriter and rebuilds typed objects
 * from values read through a LuaReader. Writing recurses over the value, sending each one to
 * literal, dictionary, array or class handling by its LuaSerializationTypeAttribute or else by its
 * runtime type, with the writer's start and end calls nested to match. Reading is driven by the
 * requested target type: LuaTable values are dispatched on the target's attribute or shape, and
 * other values are returned unchanged when the types match or converted through LuaTypeDescriptor
 * converters. Untyped object targets are resolved by inspecting the table itself.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using LuaInterface;
using System.Lua.Converters;

namespace System.Lua.Serialization
{
    public static class LuaSerializer
    {
        /// <summary>
        /// The value is wrapped between WriteStartAssignment and WriteEndAssignment, so every
        /// nested write lands inside that one assignment. A null top-level value is rejected here,
        /// while nested nulls reach SerializeLiteral.
        /// </summary>
        public static void Serialize(LuaWriter writer,
                                     string variableName,
                                     object value)
        {
            if (writer == null) { throw new ArgumentNullException("writer"); }
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }
            if (value == null) { throw new ArgumentNullException("value"); }

            writer.WriteStartAssignment(variableName);
            SerializeValue(writer, value);
            writer.WriteEndAssignment();
        }

        /// <summary>
        /// The branches are tested in order, and an explicit attribute wins over type inspection.
        /// Because arrays and dictionaries are also classes, the IsDictionary and IsArray tests
        /// must come before IsClass, or those collections would be written as tables of their
        /// properties.
        /// </summary>
        static void SerializeValue(LuaWriter writer, object value)
        {
            if (value == null) { SerializeLiteral(writer, null); return; }

            var valueType = value.GetType();
            var serializationType = LuaSerializationTypeAttribute
                .ReadFromType(valueType);

            if (serializationType == LuaSerializationTypeAttribute
                .LuaSerializationTypes.Literal
                || valueType.IsLiteral())
            {
                SerializeLiteral(writer, value);
            }
            else if (serializationType == LuaSerializationTypeAttribute
                .LuaSerializationTypes.Dictionnary
                || valueType.IsDictionary())
            {
                SerializeDictionary(writer, value);
            }
            else if (serializationType == LuaSerializationTypeAttribute
                .LuaSerializationTypes.Array
                || valueType.IsArray)
            {
                SerializeArray(writer, value);
            }
            else if (serializationType == LuaSerializationTypeAttribute
                .LuaSerializationTypes.Class
                || valueType.IsClass)
            {
                SerializeClass(writer, value);
            }
        }

        static void SerializeLiteral(LuaWriter writer, object value)
        {
            writer.WriteLiteralExpression(value);
        }

        static void SerializeDictionary(LuaWriter writer, object value)
        {
            writer.WriteStartTable();
            // Each entry becomes a keyed table field, and its value is serialized recursively
            // between the field's start and end calls.
            foreach (DictionaryEntry dictionaryEntry in (IDictionary)value)
            {
                writer.WriteStartTableField(dictionaryEntry.Key);
                SerializeValue(writer, dictionaryEntry.Value);
                writer.WriteEndTableField();
            }
            writer.WriteEndTable();
        }

        static void SerializeArray(LuaWriter writer, object value)
        {
            writer.WriteStartTable();
            foreach (var item in (IEnumerable)value)
            {
                // The field has no key, so items are written positionally in the order the
                // enumerable yields them.
                writer.WriteStartTableField();
                SerializeValue(writer, item);
                writer.WriteEndTableField();
            }
            writer.WriteEndTable();
        }

        static void SerializeClass(LuaWriter writer, object value)
        {
            var valueType = value.GetType();

            writer.WriteStartTable();
            // Sorting by name keeps the field order stable, because reflection does not guarantee
            // any property order.
            foreach (var propertyInfo in
                valueType.GetProperties()
                    .OrderBy(propertyInfo => propertyInfo.Name))
            {
                if (propertyInfo.GetCustomAttributes(typeof(LuaIgnoreAttribute),
                                                     true).Any())
                {
                    continue;
                }

                var propertyValue = propertyInfo.GetValue(value, null);
                // Null properties are left out rather than written, so on reading those properties
                // keep whatever the constructor gives them.
                if (propertyValue == null) { continue; }
                writer.WriteStartTableField(propertyInfo.Name);
                SerializeValue(writer, propertyValue);
                writer.WriteEndTableField();
            }
            writer.WriteEndTable();
        }

        [SuppressMessage("Microsoft.Design", "CA1004",
            Justification = "Type parameter is required for deserialization " +
                            "as it cannot be inferred from the Lua " +
                            "representation.")]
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

            // The cast to T unboxes the result, so a missing variable (null) with a value-type T
            // throws instead of returning a default.
            return (T)DeserializeValue(luaReader[variableName], typeof(T));
        }

        static object DeserializeValue(object value, Type targetType)
        {
            // A null input maps to null for any target type.
            if (value == null) { return null; }

            var valueType = value.GetType();
            var luaTable = value as LuaTable;
            if (luaTable != null)
            {
                return DeserializeLuaTable(luaTable, targetType);
            }

            // IsSubclassOf does not cover interfaces, so an interface target never matches here
            // and falls through to the converters.
            if (targetType == valueType
                || valueType.IsSubclassOf(targetType))
            {
                return value;
            }

            // The value's own converter is asked first to convert to the target; failing that, the
            // target type's converter is asked to convert from the value's type.
            var converter = LuaTypeDescriptor.GetConverter(value);
            if (converter != null && converter.CanConvertTo(targetType))
            {
                return converter.ConvertTo(value, targetType);
            }

            converter = LuaTypeDescriptor.GetConverter(targetType);
            if (converter != null && converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(value);
            }

            // This is reached when neither a type match nor either converter can produce the
            // target.
            throw new ArgumentException(
                Strings.ValueTypeMismatchMessage, "value");
        }

        static object DeserializeLuaTable(LuaTable table, Type targetType)

        {
            // An attribute on the target type overrides shape inference. Only an Unknown result
            // falls back to checking array, then dictionary, then class, in that order.
            var serializationType = LuaSerializationTypeAttribute
                .ReadFromType(targetType);

            if (serializationType ==
                LuaSerializationTypeAttribute.LuaSerializationTypes.Unknown)
            {

                if (targetType.IsArray)
                {
                    serializationType = LuaSerializationTypeAttribute
                        .LuaSerializationTypes.Array;
                }
                else
                    if (targetType.IsDictionary())
                    {
                        serializationType = LuaSerializationTypeAttribute
                            .LuaSerializationTypes.Dictionnary;
                    }
                    else
                        if (targetType.IsClass)
                        {
                            serializationType = LuaSerializationTypeAttribute
                                .LuaSerializationTypes.Class;
                        }
            }

            switch (serializationType)
            {
                case LuaSerializationTypeAttribute.LuaSerializationTypes.Array:
                    return DeserializeArray(table, targetType);
                case LuaSerializationTypeAttribute.LuaSerializationTypes
                    .Dictionnary:
                    return DeserializeDictionary(
                        table, targetType);
                case LuaSerializationTypeAttribute.LuaSerializationTypes.Class:
                    // An object target gives no shape, so the table's contents decide: an
                    // array-like table becomes an array, a string-keyed one a Dictionary<string,
                    // object>.
                    if (targetType == typeof(object))
                    {
                        if (table.IsArray())
                        {
                            // This builds the object[] type so that DeserializeArray reads each
                            // element as object.
                            targetType = Array.CreateInstance(typeof(object),
                                                              0).GetType();
                            var objectsArray =
                                (object[])
                                DeserializeArray(table, targetType);

                            // The object[] is narrowed to a typed array when all its elements
                            // share one type.
                            return GetTypedArray(objectsArray);
                        }
                        if (table.IsDictionnary<string, object>())
                        {
                            targetType = typeof(System.Collections.Generic.Dictionary
                                <string, object>);
                            return DeserializeDictionary(table, targetType);
                        }
                    }
                    // For an object target that matched neither shape, this creates a bare object,
                    // and every entry is dropped because object has no properties to set.
                    return DeserializeClass(table, targetType);
                default:
                    // Targets such as structs with no attribute, or ones marked Literal, cannot be
                    // built from a table and end here.
                    throw new ArgumentException(
                        Strings.ValueTypeMismatchMessage, "targetType");
            }
        }

        static object DeserializeArray(LuaTable table, Type targetType)
        {
            // Keys are discarded; each value is read as the element type, in whatever order
            // enumerating the table yields.
            var itemType = targetType.GetElementType();

            var arrayList = new ArrayList(table.Keys.Count);
            foreach (DictionaryEntry tableEntry in table)
            {
                arrayList.Add(DeserializeValue(tableEntry.Value, itemType));
            }

            // ToArray(Type) builds an array of the element type and throws InvalidCastException if
            // a converted item cannot be stored in it.
            return arrayList.ToArray(itemType);
        }

        static object DeserializeDictionary(LuaTable table, Type targetType)
        {
            // The target must have a parameterless constructor and implement both the non-generic
            // IDictionary and IDictionary`2, whose type arguments give the key and value types.
            var instance = (IDictionary)Activator.CreateInstance(targetType);

            var dictionaryInterface = targetType.GetInterface("IDictionary`2");
            var keyType = dictionaryInterface.GetGenericArguments()[0];
            var valueType = dictionaryInterface.GetGenericArguments()[1];

            foreach (DictionaryEntry tableEntry in table)
            {
                // Entries whose key is neither exactly the key type nor convertible to it are
                // skipped silently rather than failing the whole read.
                if (tableEntry.Key.GetType() == keyType
                    || LuaTypeDescriptor.GetConverter(tableEntry.Key)
                        .CanConvertTo(keyType))
                {
                    instance.Add(DeserializeValue(tableEntry.Key, keyType),
                                 DeserializeValue(tableEntry.Value, valueType));
                }
            }

            return instance;
        }

        static object DeserializeClass(LuaTable table, Type targetType)
        {
            // A parameterless constructor is required. Only string keys that name a public
            // property are applied, and other entries are ignored. Each value is converted to its
            // property's type, and properties with no entry keep their constructor values.
            var instance = Activator.CreateInstance(targetType);

            foreach (DictionaryEntry tableEntry in table)
            {
                if (tableEntry.Key is string)
                {
                    var propertyInfo = targetType.GetProperty(
                        (string)tableEntry.Key);

                    if (propertyInfo != null)
                    {
                        propertyInfo.SetValue(instance,
                                              DeserializeValue(tableEntry.Value,
                                                               propertyInfo
                                                                   .PropertyType),
                                              null);
                    }
                }
            }

            return instance;
        }

        private static Array GetTypedArray(object[] objectsArray)
        {
            // A null or empty array has no element to take a type from, so it is returned as
            // object[].
            if (objectsArray == null || objectsArray.Length == 0)
            {
                return objectsArray;
            }

            // A null element has no runtime type, so the array stays object[].
            if (objectsArray.Any(item => item == null))
            {
                return objectsArray;
            }

            var arrayElementType = objectsArray[0].GetType();
            // An exact type match is required across all elements: three strings become string[],
            // while a string and a boolean stay object[].
            if (objectsArray.Any(item => item.GetType() != arrayElementType))
            {
                return objectsArray;
            }

            var tArray = Array.CreateInstance(arrayElementType,
                                              objectsArray.Length);
            objectsArray.CopyTo(tArray, 0);
            return tArray;
        }
    }
}
