/*
 * Holds one Flickr export's choices: the items, photoset, tags, privacy, visibility,
 * original-image flag and file output settings. As a DataContract, only the DataMember properties
 * take part in data-contract serialization. Items, photoset, tags and the settings collection are
 * therefore not restored from saved settings, so a deserialized session needs its items set again.
 * Assigning OutputSettings also rebuilds OutputSettingsCollection, keeping the two in step.
 */
namespace FlickrExport.Session
{
    using LandeZa.OpticsPro.DopCommon.Extensions;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using Solvanex.Export.Interfaces.ExportItem;
    using FlickrExport.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    internal class FlickrExportSession : IFlickrExportSession
    {
        private IFileOutputSettings outputSettings;

        /// <summary>
        /// An empty sequence is rejected the same as null, with ArgumentNullException. New sessions
        /// default to Public privacy and get fresh output settings.
        /// </summary>
        public FlickrExportSession(IEnumerable<IExportItem> exportItems)
        {
            if (exportItems.IsNullOrEmpty())
            {
                throw new ArgumentNullException("exportItems");
            }

            this.ExportItems = exportItems;
            this.Privacy = FlickrPrivacy.Public;

            this.InitializeOutputSettings();
        }

        public ObservableCollection<IFileOutputSettings> OutputSettingsCollection { get; private set; }

        public IEnumerable<IExportItem> ExportItems { get; internal set; }

        public string PhotoSet { get; set; }

        public string Tags { get; set; }

        [DataMember]
        public bool ExportOriginalImages { get; set; }

        [DataMember]
        public IFileOutputSettings OutputSettings
        {
            get
            {
                return this.outputSettings;
            }

            // The collection is replaced, not updated, and always holds exactly the assigned
            // object. A null value yields a one-element collection containing null.
            set
            {
                this.outputSettings = value;
                this.OutputSettingsCollection = new ObservableCollection<IFileOutputSettings>(new[] { this.outputSettings });
            }
        }

        [DataMember]
        public FlickrPrivacy Privacy { get; set; }

        [DataMember]
        public FlickrVisibility VisibleTo { get; set; }

        /// <summary>
        /// Public so the settings can be reset. The defaults are a fixed file suffix, overwriting
        /// of existing output files, and sizes measured in pixels.
        /// </summary>
        public void InitializeOutputSettings()
        {
            this.OutputSettings = new LandeZa.OpticsPro.OutputSettings.FileOutputSettings
            {
                Suffix = "_LandeZa",
                OverwriteOutputFile = true,
                OutputSizeUnit = ImageSizeUnit.Pixels
            };
        }
    }
}
