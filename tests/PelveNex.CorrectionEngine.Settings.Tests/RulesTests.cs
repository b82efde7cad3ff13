/*
 * Checks three settings helpers: the range validators, the enum converter and the Lua data reader.
 * A small subclass tries the base range validator with its bounds excluded. The converter is
 * checked both ways against the engine's short strings. The reader is given a preset text with a
 * comment line, a boolean, an array with an explicit index, an escaped quote and a keyed table,
 * and then plain code that is not data.
 */
using System;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;
using Xunit;

namespace PelveNex.CorrectionEngine.Settings.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Range validator over 0 to 10 whose third base argument is false; the first test shows
        /// both bounds are then rejected.
        /// </summary>
        private class ExclusiveRange : BaseAppKitValueRangeValidator<int>
        {
            public ExclusiveRange() : base(0, 10, false)
            {
            }
        }

        [Fact]
        public void RangeValidatorsKeepOrExcludeTheirBounds()
        {
            IAppKitValueValidator inclusive = new FloatValueRangeValidator(0f, 100f);
            Assert.True(inclusive.IsValid(null, 0f));
            // The string "100" passes, so a text value is read as a number before the check, and
            // the upper bound 100 itself counts as inside.
            Assert.True(inclusive.IsValid(null, "100"));
            Assert.False(inclusive.IsValid(null, 100.5f));

            IAppKitValueValidator exclusive = new ExclusiveRange();
            Assert.False(exclusive.IsValid(null, 0));
            Assert.True(exclusive.IsValid(null, 5));
            Assert.False(exclusive.IsValid(null, 10));
        }

        [Fact]
        public void AppKitEnumConverterRoundTripsTheEngineStrings()
        {
            var converter = new AppKitEnumConverter(typeof(TestMode));

            // Values are written as the engine's short strings ("lo", "hi"), not as the enum
            // member names.
            Assert.Equal("lo", converter.ConvertToInvariantString(TestMode.Low));
            Assert.Equal(TestMode.High, converter.ConvertFromInvariantString("hi"));
            // Only the engine string is accepted on the way back; the member name "High" gives a
            // FormatException.
            Assert.Throws<FormatException>(() => converter.ConvertFromInvariantString("High"));
        }

        [Fact]
        public void LuaDataIsReadIntoEngineDictionaries()
        {
            var dictionary = Dictionary.FromLuaString(
                "-- preset\nLightingActive = true\nCrop = { 0, 0.25, 1, [4] = 0.5 }\nName = 'a\\'b'\nPoint = { x = 0.5, [\"y\"] = -1e-1 }\n");

            Assert.Equal(true, dictionary["LightingActive"]);
            // Numbers come back as doubles, and an array whose entries include a positional one
            // ([4]) is read into one object[] in index order.
            Assert.Equal(new object[] { 0d, 0.25d, 1d, 0.5d }, (object[])dictionary["Crop"]);
            Assert.Equal("a'b", dictionary["Name"]);
            // A table with named fields becomes a nested Dictionary, whether a key is written bare
            // (x) or bracketed and quoted (["y"]).
            var point = (Dictionary)dictionary["Point"];
            Assert.Equal(0.5d, point["x"]);
            Assert.Equal(-0.1d, point["y"]);

            // A chunk that returns a table literal is read as well, with its fields as the
            // top-level keys.
            Assert.Equal(2d, Dictionary.FromLuaString("return { Amount = 2 }")["Amount"]);
            // Text that calls a function instead of assigning data gives null rather than a
            // dictionary.
            Assert.Null(Dictionary.FromLuaString("os.execute('x')"));
        }
    }
}
