/*
 * Tests a Lua bridge for presets, whose tests read and write a global table. Read parses a chunk
 * with LuaReader and maps the table named "Preset" onto TestPreset. Serialize writes an object
 * back as Lua text through LuaWriter, and reading that text again checks the round trip. Further
 * tests cover mixed arrays, nil items, number keys and a chunk that does not parse.
 */
using System.Collections.Generic;
using System.IO;
using System.Lua;
using System.Lua.Serialization;
using LuaInterface;
using Xunit;

namespace System.Lua.Tests
{
	public class LuaSerializerTests
	{
		public class TestPreset
		{
			public string Name { get; set; }

			public double Exposure { get; set; }

			public bool Enabled { get; set; }

			public int Order { get; set; }

			public string[] Tags { get; set; }

			public Dictionary<string, object> Settings { get; set; }

			/// <summary>
			/// The round-trip test sets this property and expects it to be neither written nor read
			/// back, so it comes back null.
			/// </summary>
			[LuaIgnore]
			public string StoragePath { get; set; }
		}

		private const string PresetChunk =
			"Preset = {\n" +
			"  Name = \"Warm light\",\n" +
			"  Exposure = 1.5,\n" +
			"  Enabled = true,\n" +
			"  Order = 3,\n" +
			"  Tags = { \"portrait\", \"warm\" },\n" +
			"  Settings = { Temperature = 5500, [\"end\"] = 0.25, [\"White balance\"] = \"Auto\" },\n" +
			"}\n";

		/// <summary>
		/// The reader is disposed once the table is mapped, so the returned object needs nothing
		/// from it.
		/// </summary>
		private static TestPreset Read(string chunk)
		{
			using (var reader = LuaReader.Create(new StringReader(chunk)))
			{
				return LuaSerializer.Deserialize<TestPreset>(reader, "Preset");
			}
		}

		[Fact]
		public void PresetTableIsReadAndWrittenBackWithItsValues()
		{
			var preset = Read(PresetChunk);
			preset.StoragePath = "ignored.preset";

			var stringWriter = new StringWriter();
			using (var writer = LuaWriter.Create(stringWriter))
			{
				LuaSerializer.Serialize(writer, "Preset", preset);
			}

			string written = stringWriter.ToString();
			// Keys that are no Lua names (a keyword, a space) are written as ["..."] fields.
			Assert.Contains("[\"end\"] = ", written);
			Assert.Contains("[\"White balance\"] = ", written);
			Assert.DoesNotContain("StoragePath", written);

			var again = Read(written);
			Assert.Equal("Warm light", again.Name);
			Assert.Equal(1.5, again.Exposure);
			Assert.True(again.Enabled);
			Assert.Equal(3, again.Order);
			Assert.Equal(new[] { "portrait", "warm" }, again.Tags);
			// Lua has one number type, so the integer 5500 comes back as a double in the
			// object-typed dictionary.
			Assert.Equal(5500.0, again.Settings["Temperature"]);
			Assert.Equal(0.25, again.Settings["end"]);
			Assert.Equal("Auto", again.Settings["White balance"]);
			Assert.Null(again.StoragePath);
		}

		[Fact]
		public void ArrayOfMixedValuesIsReadAsObjectArray()
		{
			var preset = Read("Preset = { Settings = { Values = { 1, \"a\" } } }\n");

			// The mixed table gives object[] with 1 as the double 1.0 beside the string.
			Assert.Equal(new object[] { 1.0, "a" }, preset.Settings["Values"]);
		}

		[Fact]
		public void NullItemsAreWrittenAsNil()
		{
			var stringWriter = new StringWriter();
			using (var writer = LuaWriter.Create(stringWriter))
			{
				LuaSerializer.Serialize(writer, "Preset", new TestPreset { Tags = new[] { "portrait", null }, Settings = new Dictionary<string, object> { { "Mask", null } } });
			}

			// The nil item is not read back, so the two-item array returns with only "portrait".
			Assert.Equal(new[] { "portrait" }, Read(stringWriter.ToString()).Tags);
		}

		[Fact]
		public void NumberKeyedTableIsReadIntoIntKeyedDictionary()
		{
			using (var reader = LuaReader.Create(new StringReader("Layers = { [1] = \"base\", [5] = \"mask\" }\n")))
			{
				// The keys [1] and [5] are numbers, so they fill an int-keyed dictionary where 5
				// maps to "mask".
				Assert.Equal("mask", LuaSerializer.Deserialize<Dictionary<int, string>>(reader, "Layers")[5]);
			}
		}

		[Fact]
		public void MalformedLuaThrowsCouldNotInterpret()
		{
			// The chunk ends inside an open table, and Create on a string already fails on it.
			var ex = Assert.Throws<CouldNotInterpretException>(() => LuaReader.Create("Preset = { Name = \"x\", "));

			Assert.Equal("Could not parse chunk", ex.Message);
			Assert.IsType<LuaException>(ex.InnerException);
		}
	}
}
