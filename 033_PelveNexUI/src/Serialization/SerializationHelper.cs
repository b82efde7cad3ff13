/*
 * Converts objects to and from XML strings with DataContractSerializer. Each call passes the
 * caller's known types so that members declared as a base type can be resolved. TryDeserialize
 * wraps Deserialize so that any failure becomes a logged warning and false.
 */
namespace PelveNex.UI.Serialization
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization;
	using PelveNex.Logger.Extension;

	public class SerializationHelper
	{
		public static T Deserialize<T>(string data, IEnumerable<Type> knownTypes)
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new StreamWriter(stream))
				{
					writer.Write(data);
					writer.Flush();
					// The stream is rewound after writing so that ReadObject starts at the first
					// character and not at the end.
					stream.Position = 0;
					var dcs = new DataContractSerializer(typeof(T), knownTypes);
					return (T)dcs.ReadObject(stream);
				}
			}
		}

		public static string Serialize(object obj, IEnumerable<Type> knownTypes)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			using (var stream = new MemoryStream())
			{
				var dcs = new DataContractSerializer(obj.GetType(), knownTypes);
				dcs.WriteObject(stream, obj);
				// Without this rewind, ReadToEnd would start at the end of what was written and
				// return an empty string.
				stream.Position = 0;
				using (var reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}

		public static bool TryDeserialize<T>(string data, IEnumerable<Type> knownTypes, out T obj)
		{
			try
			{
				obj = Deserialize<T>(data, knownTypes);
				return true;
			}
			catch (Exception e)
			{
				Log.Helper.IO().Warn(e, "Cannot deserialize the data.");
				obj = default(T);
			}
			return false;
		}
	}
}
