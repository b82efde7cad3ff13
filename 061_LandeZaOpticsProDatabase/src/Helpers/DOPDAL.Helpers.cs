/*
 * Converts between PropertySource objects and XML byte blobs. Reading first parses the blob as an
 * XML document and loads it through PropertySource.LoadXMLNode; if that fails, it falls back to
 * XmlSerializer deserialization of the same bytes. Writing builds the XML node with
 * PropertySource.BuildXmlNode and saves the document to a byte array.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PelveNex.PropertySources;

namespace LandeZa.OpticsPro.Database.Helpers
{
    # pragma warning disable 1591
    public static class DBBlobsHelper
    {
        /// <summary>
        /// Loads a property source from its XML blob
        /// </summary>
        /// <param name="blob">XML blob</param>
        /// <returns>True if the property source could be loaded</returns>
        public static bool BlobToPropertySource(Byte[] blob, out PropertySource propertySource, ref bool hasBeenModified)
        {
            propertySource = null;
            if (blob == null)
                return false;
            // An empty blob, or one whose first byte is zero, is treated as holding no property
            // source; for example, new byte[] { 0, 60 } returns false without being parsed.
            if (blob.Length == 0 || blob[0] == 0)
                return false;
            MemoryStream blobMS = new MemoryStream(blob);
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external references in the blob, such as DTDs and entities, are
            // not fetched.
            xmlDoc.XmlResolver = null;
            // Malformed XML makes Load throw here, and this first parse is not inside a try, so
            // the exception reaches the caller.
            xmlDoc.Load(blobMS);
            blobMS.Close();
            blobMS.Dispose();
            XmlElement valueElement = xmlDoc.DocumentElement;
            propertySource = new PropertySource();
            Boolean isLoadOk = PropertySource.LoadXMLNode(valueElement, ref propertySource, ref hasBeenModified);
            if (!isLoadOk)
            {
                // The partly loaded source is cleared and released before the fallback, so a
                // failed load never returns it.
                propertySource.Clear();
                propertySource.Dispose();
                propertySource = null;
                try
                {
                    MemoryStream blobStream = new MemoryStream(blob);
                    var serializer = new XmlSerializer(typeof(PropertySource));
                    blobStream.Seek(0, SeekOrigin.Begin);
                    propertySource = serializer.Deserialize(blobStream) as PropertySource;
                    if (propertySource != null)
                        isLoadOk = true;
                    blobStream.Close();
                    blobStream.Dispose();
                }
                catch
                {
                    // Any deserialization failure ends in false, with propertySource left null.
                    isLoadOk = false;
                }
            }

            return isLoadOk;
        }

        /// <summary>
        /// Saves a property source as an XML blob
        /// </summary>
        /// <param name="blob">XML blob</param>
        /// <returns>True if the property source could be saved</returns>
        public static bool PropertySourceToBlob(PropertySource propertySource, out Byte[] blob)
        {
            blob = null;
            if (propertySource == null)
                return false;
            bool isSaveOk = false;
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode doc = PropertySource.BuildXmlNode(propertySource, ref xmlDoc);
            // A null node from BuildXmlNode leaves blob null and makes the method return false.
            if (doc != null)
            {
                xmlDoc.AppendChild(doc);
                MemoryStream blobMS = new MemoryStream();
                xmlDoc.Save(blobMS);
                blobMS.Position = 0;
                // ToArray returns a copy holding only the bytes written.
                blob = blobMS.ToArray();
                if (blob != null)
                    isSaveOk = true;
                blobMS.Close();
                blobMS.Dispose();
            }

            return isSaveOk;
        }
    }
}
