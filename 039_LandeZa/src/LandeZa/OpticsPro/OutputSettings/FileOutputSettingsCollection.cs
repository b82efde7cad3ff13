/*
 * Loads and saves lists of file output presets as XML. The current format goes through
 * DataContractSerializer, while V6 text is first rewritten to this class's element names and then
 * read with XmlSerializer. Loaded items are cloned into a fresh collection, and each loader
 * returns null instead of throwing when parsing fails.
 */
#pragma warning disable 618
namespace LandeZa.OpticsPro.OutputSettings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    [Serializable]
    public class FileOutputSettingsCollection : ObservableCollection<IFileOutputSettings>
    {
        public FileOutputSettingsCollection()
        {
        }

        /// <summary>
        /// Stores each item's Clone() result rather than the item itself.
        /// </summary>
        public FileOutputSettingsCollection(IEnumerable<IFileOutputSettings> collection)
        {
            foreach (var item in collection)
            {
                this.Add((IFileOutputSettings)item.Clone());
            }
        }

#region V6
        public static FileOutputSettingsCollection FromXmlV6(TextReader inputStream)
        {
            if (inputStream == null)
            {
                throw new NullReferenceException("inputStream");
            }

            string xmlOptions = inputStream.ReadToEnd();
            // A plain text replacement over the whole document. It renames the V6 root and element
            // names to what XmlSerializer expects for FileOutputSettings[], and any text content
            // containing those words is renamed too.
            xmlOptions = xmlOptions.Replace("ArrayOfOutputSettingV6", "ArrayOfFileOutputSettings");
            xmlOptions = xmlOptions.Replace("OutputSettingV6", "FileOutputSettings");

            // The text is turned back into bytes as UTF-8, the encoding the XML reader assumes
            // for the declared or default encoding. The original encoding of the reader is not used.
            using (Stream outPutV7Stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlOptions)))
            {
                return FromXmlv6(outPutV7Stream);
            }
        }

        public static FileOutputSettingsCollection FromXmlv6(Stream inputStream)
        {
            if (inputStream == null)
            {
                throw new NullReferenceException("inputStream");
            }

            var serializer = new XmlSerializer(typeof(FileOutputSettings[]));
            // Any failure ends in null without logging. That includes a root that isn't a
            // FileOutputSettings array, where the null array then fails inside the constructor.
            try
            {
                return new FileOutputSettingsCollection(serializer.Deserialize(inputStream) as FileOutputSettings[]);
            }
            catch
            {
                return null;
            }
        }
        #endregion

        public static FileOutputSettingsCollection FromXml(Stream inputStream)
        {
            if (inputStream == null)
            {
                throw new NullReferenceException("inputStream");
            }

            // The collection holds IFileOutputSettings, so FileOutputSettings must be listed as a
            // known type for items to be read back. ToXml uses the same list so both sides agree.
            var serializer = new DataContractSerializer(typeof(FileOutputSettingsCollection), new[] { typeof(FileOutputSettings) });
            
            try
            {
                return serializer.ReadObject(inputStream) as FileOutputSettingsCollection;
            }
            catch (Exception ex)
            {
                // The failure is logged at Debug level only and reported to the caller as null.
                Log.Helper.DopCommon().Debug(ex, "OutputSettings - Could not deserialize FileOutputSettings from xml");

                return null;
            }
        }

        public static void ToXml(FileOutputSettingsCollection settingsCollection, Stream outputStream)
        {
            if (outputStream == null)
            {
                throw new NullReferenceException("stream");
            }

            if (settingsCollection == null)
            {
                throw new NullReferenceException("settingsCollection");
            }

            var serializer = new DataContractSerializer(typeof(FileOutputSettingsCollection), new[] { typeof(FileOutputSettings) });

            serializer.WriteObject(outputStream, settingsCollection);
        }
    }
}
