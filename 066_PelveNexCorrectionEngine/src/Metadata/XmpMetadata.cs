using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PelveNex.CorrectionEngine.Interfaces.Metadata;

namespace PelveNex.CorrectionEngine.Metadata
{
    /// <summary>
    /// XMP view of an image's metadata, kept as the XMP packet under ExifKey.XMP (the tag the
    /// engine reads and writes with the other tags). Simple properties only: each is one value,
    /// written as an attribute of the packet's rdf:Description.
    /// </summary>
    public class XmpMetadata : IXmpMetadata
    {
        private static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private static readonly XNamespace Meta = "adobe:ns:meta/";

        // Prefixes of the schemas the program reads, so that a prefix given as schema ("xmp")
        // finds the same property as its namespace.
        private static readonly Dictionary<string, string> KnownPrefixes = new Dictionary<string, string>
        {
            { "http://ns.adobe.com/xap/1.0/", "xmp" },
            { "http://ns.adobe.com/exif/1.0/", "exif" },
            { "http://ns.adobe.com/tiff/1.0/", "tiff" },
            { "http://purl.org/dc/elements/1.1/", "dc" },
            { "http://ns.microsoft.com/photo/1.0/", "MicrosoftPhoto" },
        };

        private readonly Dictionary<string, string> prefixes = new Dictionary<string, string>(KnownPrefixes);
        private readonly Dictionary<Tuple<string, string>, string> properties = new Dictionary<Tuple<string, string>, string>();

        private XmpMetadata()
        {
        }

        /// <summary>
        /// An empty XMP, to be filled by LoadFromExif or SetProperty.
        /// </summary>
        public static IXmpMetadata Create()
        {
            return new XmpMetadata();
        }

        /// <summary>
        /// The XMP of the given metadata; null when its packet can't be read.
        /// </summary>
        public static IXmpMetadata Create(IExif exif)
        {
            var xmp = new XmpMetadata();
            if (!xmp.LoadFromExif(exif))
            {
                xmp.Dispose();
                return null;
            }
            return xmp;
        }

        /// <summary>
        /// Replaces the properties with those of the packet in exif; no packet gives an empty XMP.
        /// Returns false when the packet is not XML.
        /// </summary>
        public bool LoadFromExif(IExif exif)
        {
            if (exif == null)
                throw new ArgumentNullException("exif");

            properties.Clear();
            object packet = exif[ExifKey.XMP];
            var bytes = packet as byte[];
            string text = bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : packet as string;
            if (string.IsNullOrWhiteSpace(text))
                return true;

            try
            {
                var document = XDocument.Parse(text.Trim('\0', '\uFEFF', ' ', '\r', '\n'));
                foreach (var description in document.Descendants(Rdf + "Description"))
                {
                    foreach (var attribute in description.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != Rdf && a.Name.Namespace != XNamespace.None))
                        Store(attribute.Name, attribute.Value, description);
                    foreach (var element in description.Elements().Where(e => !e.HasElements))
                        Store(element.Name, element.Value, description);
                }
                return true;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the properties as one packet under ExifKey.XMP; with no property the packet is
        /// removed.
        /// </summary>
        public bool SaveToExif(IExif exif)
        {
            if (exif == null)
                throw new ArgumentNullException("exif");

            if (properties.Count == 0)
            {
                exif.Remove(ExifKey.XMP);
                return true;
            }

            var description = new XElement(Rdf + "Description", new XAttribute(Rdf + "about", string.Empty));
            foreach (var schema in properties.Keys.Select(k => k.Item1).Distinct())
                description.Add(new XAttribute(XNamespace.Xmlns + prefixes[schema], schema));
            foreach (var property in properties)
                description.Add(new XAttribute(XName.Get(property.Key.Item2, property.Key.Item1), property.Value));

            var root = new XElement(Meta + "xmpmeta",
                new XAttribute(XNamespace.Xmlns + "x", Meta.NamespaceName),
                new XElement(Rdf + "RDF", new XAttribute(XNamespace.Xmlns + "rdf", Rdf.NamespaceName), description));
            exif[ExifKey.XMP] = "<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>" + root.ToString(SaveOptions.DisableFormatting) + "<?xpacket end=\"w\"?>";
            return true;
        }

        public bool TryGetProperty(string schemaNS, string propertyName, out object propertyValue)
        {
            string value;
            bool found = properties.TryGetValue(Key(schemaNS, propertyName), out value);
            propertyValue = value;
            return found;
        }

        /// <summary>
        /// Values are kept as XMP text (invariant culture), e.g. 3 is "3".
        /// </summary>
        public bool SetProperty(string schemaNS, string prefix, string propertyName, object propertyValue)
        {
            if (string.IsNullOrEmpty(schemaNS) || string.IsNullOrEmpty(propertyName) || propertyValue == null)
                return false;

            if (!string.IsNullOrEmpty(prefix) && !prefixes.ContainsKey(schemaNS))
                prefixes[schemaNS] = prefix;
            var key = Key(schemaNS, propertyName);
            if (!prefixes.ContainsKey(key.Item1))
                return false;

            properties[key] = Convert.ToString(propertyValue, CultureInfo.InvariantCulture);
            return true;
        }

        public bool HasProperty(string schemaNS, string propertyName)
        {
            return properties.ContainsKey(Key(schemaNS, propertyName));
        }

        public bool DeleteProperty(string schemaNS, string propertyName)
        {
            return properties.Remove(Key(schemaNS, propertyName));
        }

        public void Dispose()
        {
            properties.Clear();
        }

        private void Store(XName name, string value, XElement scope)
        {
            string schema = name.NamespaceName;
            if (!prefixes.ContainsKey(schema))
                prefixes[schema] = scope.GetPrefixOfNamespace(name.Namespace) ?? "ns" + prefixes.Count;
            properties[Tuple.Create(schema, name.LocalName)] = value;
        }

        /// <summary>
        /// A schema given by its prefix is turned into its namespace.
        /// </summary>
        private Tuple<string, string> Key(string schemaNS, string propertyName)
        {
            var schema = prefixes.FirstOrDefault(p => p.Value == schemaNS).Key ?? schemaNS;
            return Tuple.Create(schema, propertyName);
        }
    }
}
