/*
 * Reads and writes file output settings as XML through XmlSerializer, always using the concrete
 * FileOutputSettings type while exposing only the IFileOutputSettings interface to callers.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace LandeZa.OpticsPro.OutputSettings
{
    public static class FileOutputSettingsSerializer
    {
        public static IFileOutputSettings FromXml(TextReader inputStream)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException("inputStream");
            }

            var serializer = new XmlSerializer(typeof(FileOutputSettings));

            try
            {
                // Any deserialization failure, such as malformed XML, is swallowed and turned into
                // a null result, so callers must check for null; only a null reader throws.
                return serializer.Deserialize(inputStream) as IFileOutputSettings;
            }
            catch
            {
                return null; // xml error
            }
        }

        public static void ToXml(IFileOutputSettings settings, TextWriter outputStream)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            var serializer = new XmlSerializer(typeof(FileOutputSettings));
            serializer.Serialize(outputStream, settings);
        }
    }
}
