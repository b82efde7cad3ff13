/*
 * Tests the preset converter on one v5 preset. Loading it through Loadv6Preset gives a flat v7
 * dictionary whose keys join the dotted names, with some values renamed or rescaled and with user
 * settings other than the EXIF ones left out. Converting the parsed v5 property source to the
 * nested v6 form and back keeps every name and value. A sidecar without a Property_Source is
 * refused.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PelveNex.CorrectionEngine.DictionaryIO.PresetConverter;
using PelveNex.PropertySources;
using Xunit;

namespace PelveNex.CorrectionEngine.DictionaryIO.PresetConverter.Tests
{
    public class PresetConverterTests
    {
        /// <summary>
        /// A v5 preset as the converter reads it: a Property_Source of Property elements (Name,
        /// Type as a PropertyType name, value as text), wrapped in the v7 PresetDataObject root.
        /// </summary>
        private const string V5Preset =
            "<PresetDataObject><Property_Source>" +
            "<Property Name=\"Exposure.Active\" Type=\"Boolean\">True</Property>" +
            "<Property Name=\"Exposure.Bias\" Type=\"Single\">0.5</Property>" +
            "<Property Name=\"HiliteRecovery.Mode\" Type=\"SignedLong\">2</Property>" +
            "<Property Name=\"WhiteBalance.Raw.Preset\" Type=\"SignedLong\">0</Property>" +
            "<Property Name=\"WhiteBalance.Raw.TemperatureAuto\" Type=\"Boolean\">True</Property>" +
            "<Property Name=\"WhiteBalance.Raw.TintAuto\" Type=\"Boolean\">False</Property>" +
            "<Property Name=\"Grain.GrainSizePercent\" Type=\"UnsignedLong\">50</Property>" +
            "<Property Name=\"User.Rotation\" Type=\"SignedLong\">1</Property>" +
            "<Property Name=\"User.Exif.Author\" Type=\"WideString\">Ana</Property>" +
            "</Property_Source></PresetDataObject>";

        /// <summary>
        /// The converter reads from a StreamReader, so the XML text is handed over as UTF-8 bytes
        /// in memory.
        /// </summary>
        private static StreamReader Reader(string xml)
        {
            return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        [Fact]
        public void V5PresetLoadsAsFlatV7Preset()
        {
            Dictionary<string, object> v7 = new PresetConverter().Loadv6Preset(Reader(V5Preset));

            Assert.Equal(true, v7["ExposureActive"]);
            Assert.Equal(0.5f, v7["ExposureBias"]);
            // The v5 highlight recovery mode 2 comes out as this named mode under an exposure key.
            Assert.Equal("MediumHighlightRecovery", v7["ExposureAutoMode"]);
            // A grain size percent of 50 becomes a grain size of 2.5.
            Assert.Equal(2.5, v7["GrainSize"]);
            Assert.Equal("Ana", v7["UserExifAuthor"]);
            // User settings other than UserExif* are not part of a preset.
            Assert.False(v7.ContainsKey("UserRotation"));
            // Manual white balance (tint not auto) turns both auto flags off and the preset manual.
            Assert.Equal("ManualTemp", v7["WhiteBalanceRawPreset"]);
            Assert.Equal(false, v7["WhiteBalanceRawTemperatureAuto"]);
            Assert.Equal(false, v7["WhiteBalanceRawTintAuto"]);
        }

        [Fact]
        public void V5PresetConvertsToV6AndBackWithItsValues()
        {
            var doc = new XmlDocument();
            doc.LoadXml(V5Preset);
            var v5 = new PropertySource();
            bool changed = false;
            // LoadXMLNode is given the Property_Source element, which is the root's first child,
            // and it fills v5 through the ref parameter.
            Assert.True(PropertySource.LoadXMLNode(doc.DocumentElement.FirstChild, ref v5, ref changed));
            var converter = new PresetConverter();

            // The v6 form nests values in one dictionary per first name segment, so
            // Grain.GrainSizePercent is read below as Grain, then Size.
            Dictionary<string, object> v6 = converter.ConvertV5toV6(v5);
            PropertySource back = converter.ConvertV6toV5(v6);

            var grain = (Dictionary<string, object>)v6["Grain"];
            var user = (Dictionary<string, object>)v6["User"];
            Assert.Equal(2.5, grain["Size"]);
            // User.Rotation 1 is stored in v6 as 3, and the loop below checks that the reverse
            // conversion undoes this and the grain rescaling.
            Assert.Equal(3, user["Rotation"]);
            Assert.Equal(v5.Names.OrderBy(n => n), back.Names.OrderBy(n => n));
            foreach (string name in v5.Names)
            {
                Assert.Equal(v5[name].Value.ToObject(), back[name].Value.ToObject());
            }
        }

        [Fact]
        public void SidecarWithoutPropertySourceIsRefused()
        {
            const string xml = "<PresetDataObject><Settings /></PresetDataObject>";

            // Without a Property_Source element, the sidecar load throws FileLoadException instead
            // of returning settings.
            Assert.Throws<FileLoadException>(() => new PresetConverter().Loadv6Sidecar(Reader(xml)));
        }
    }
}
