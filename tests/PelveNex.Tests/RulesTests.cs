/*
 * Checks four helpers by their results: typed parsing of a property's ValueString, query lookup on
 * a DopUri, conversion of doubles to fractions, and choosing a free file name. Only the file-name
 * test touches disk, and it works in its own temporary folder that a finally block deletes.
 */
using System;
using System.IO;
using PelveNex.Helpers;
using PelveNex.PropertySources;
using PelveNex.Uri;
using Xunit;

namespace PelveNex.Tests
{
    public class RulesTests
    {
        [Fact]
        public void ValueString_ParsesByThePropertyType()
        {
            var ratios = new Property("Crop.Ratio", PropertyType.UnsignedRational);
            // Items are split on semicolons. The last assertion shows the text is rebuilt without
            // the space, so reading ValueString back gives normalized text rather than the input.
            ratios.ValueString = "3/2; 16/9";
            var values = (UnsignedRational[])ratios.Value;
            Assert.Equal(2, values.Length);
            Assert.Equal(16u, values[1].Numerator);
            Assert.Equal(9u, values[1].Denominator);
            Assert.Equal("3/2;16/9", ratios.ValueString);

            var flags = new Property("Flags", PropertyType.Boolean);
            // Expected: True and the non-zero 5 read as true, 0 as false, and the unparsable x as
            // false instead of the whole list being rejected.
            flags.ValueString = "True;0;5;x";
            Assert.Equal(new[] { true, false, true, false }, (bool[])flags.Value);

            // A bad number keeps the previous value.
            var intensity = new Property("Intensity", PropertyType.Double);
            intensity.ValueString = "0.5";
            intensity.ValueString = "half";
            Assert.Equal(0.5, (double)intensity.Value);

            var offset = new Property("Offset", PropertyType.SignedChar);
            offset.ValueString = "-3";
            Assert.Equal((sbyte)-3, (sbyte)offset.Value);
        }

        [Fact]
        public void DopUri_KeepsEveryQueryItemAndItsText()
        {
            var uri = new DopUri("dopmemorylist", "/photos/a.jpg", new[] { new DopUriQuery("TreePath", "C++/100%"), new DopUriQuery("mode", "file") });

            Assert.Equal("C++/100%", uri.GetQueryValue("TreePath"));
            Assert.Equal("file", uri.GetQueryValue("mode"));
        }

        [Fact]
        public void Fraction_FindsTheSimplestFraction()
        {
            // The first value must become 4/3, since 4/3 minus 1 prints as 1/3; 0.3 gives 3/10.
            Assert.Equal("1/3", (Fraction.ToFraction(1.3333333333) - 1).ToString());
            Assert.Equal("3/10", Fraction.ToFraction(0.3).ToString());
            Assert.True(new Fraction(double.NaN).IsNaN());
            Assert.Throws<FractionException>(() => Fraction.ToFraction(double.PositiveInfinity));
        }

        [Fact]
        public void FindUniqueFileName_SkipsExistingAndReservedNames()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var photo = Path.Combine(folder, "photo.jpg");
                // photo (1) exists on disk and photo (2) is passed as reserved, so the search
                // passes both and returns photo (3).
                File.WriteAllText(Path.Combine(folder, "photo (1).jpg"), "");

                var unique = UniqueNameHelper.FindUniqueFileName(photo, " ({0})", new[] { Path.Combine(folder, "photo (2).jpg") });

                Assert.Equal(Path.Combine(folder, "photo (3).jpg"), unique);
                Assert.Throws<ArgumentNullException>(() => UniqueNameHelper.FindUniqueFileName("", " ({0})"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
