/*
 * Holds the user's choices for one Facebook export, together with the items to upload. Album,
 * ExportOriginalImages and OutputSettings are data members and are saved and restored by the
 * session factory. ExportItems and Tags are not data members, so they are set for each export.
 * Assigning OutputSettings always rebuilds the single-entry OutputSettingsCollection, which keeps
 * the two in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.OutputSettings;


using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Common.Interfaces.Upload;

using FacebookExport.Interfaces;
using System.Runtime.Serialization;

namespace FacebookExport.Session
{
    [DataContract]
    internal class FacebookExportSession : IFacebookExportSession
    {
        private IFileOutputSettings outputSettings;

        public FacebookExportSession(IEnumerable<IExportItem> exportItems)
        {
            // An empty sequence is rejected in the same way as null, so a session always has at
            // least one item.
            if (exportItems.IsNullOrEmpty())
                throw new ArgumentNullException("exportItems");

            ExportItems = exportItems;
            InitializeOutputSettings();
        }

        #region IPhotoUploadExportSession implementation
        public ObservableCollection<IFileOutputSettings> OutputSettingsCollection { get; private set; }
        /// <summary>
        /// The internal setter lets the session factory attach the current items to a restored
        /// session.
        /// </summary>
        public IEnumerable<IExportItem> ExportItems { get; internal set; }
        #endregion

        #region IFacebookExportSession implementation
        [DataMember]
        public IFacebookAlbum Album { get; set; }

        public string Tags { get; set; }

        [DataMember]
        public bool ExportOriginalImages { get; set; }

        [DataMember]
        public IFileOutputSettings OutputSettings
        {
            get { return this.outputSettings; }
            // Replaces the collection instead of changing it, so bindings to the old collection do
            // not see later values.
            set
            {
                this.outputSettings = value;
                this.OutputSettingsCollection = new ObservableCollection<IFileOutputSettings>(new[] { this.outputSettings });
            }
        }

        public void InitializeOutputSettings()
        {
            // Defaults: the "_Export" suffix, overwriting of existing output, pixel size units and
            // the sRGB profile.
            OutputSettings = new FileOutputSettings
            {
                Suffix = "_Export",
                OverwriteOutputFile = true,
                OutputSizeUnit = ImageSizeUnit.Pixels,
                IccProfile = ImageIccProfile.sRGB,
            };
        }
        #endregion
    }
}
