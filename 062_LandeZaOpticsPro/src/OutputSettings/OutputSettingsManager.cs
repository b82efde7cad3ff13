/*
 * Holds the catalogue of output presets and the user's active output settings as a shared service.
 * The constructor builds four presets into availableSettings. InitService then calls
 * RestoreSettings, which fills currentSettings either from XML stored in the application settings
 * or from clones of the presets with only the first one enabled. SaveCurrentSettings writes the
 * active list back as XML and saves both settings objects, which also persists the XMP sidecar
 * preference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using LandeZa.OpticsPro.Processing;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.OutputSettings
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    internal class OutputSettingsManager : IDopOutputSettingsManager
    {
        #region attributes and constants
        /// <summary>
        /// Reference on the dop settings
        /// </summary>
        private readonly Properties.Settings dopSettings;

        /// <summary>
        /// Reference on the processing settings
        /// </summary>
        private readonly Solvanex.Processing.Properties.Settings processingSettings;
        #endregion

        #region constructors
        /// <summary>
        /// Basic Constructor
        /// </summary>
        private OutputSettingsManager()
            : this(Properties.Settings.Default, Solvanex.Processing.Properties.Settings.Default)
        {
        }

        /// <summary>
        /// Constructor used for unit test
        /// The purpose is to give specific settings component to avoid using Default setting object
        /// </summary>
        /// <param name="dopSettings">the settings for LandeZa Optics Pro application</param>
        /// <param name="processingSettings">the settings used by Processing</param>
        private OutputSettingsManager(Properties.Settings dopSettings, Solvanex.Processing.Properties.Settings processingSettings)
        {
            if (dopSettings == null) throw new ArgumentNullException("dopSettings");
            if (processingSettings == null) throw new ArgumentNullException("processingSettings");

            this.dopSettings = dopSettings;
            this.processingSettings = processingSettings;

            // Field initializers have already run at this point, so availableSettings exists when
            // the presets are added.
            InitializeOutputSettings();
        }

        #endregion

        #region constants

        private readonly FileOutputSettingsCollection availableSettings = new FileOutputSettingsCollection();
        /// <summary>
        /// This field is not readonly because RestoreSettings may replace it with a deserialized
        /// collection. ActiveOutputSettings returns whichever instance is current at the time of
        /// the call, so a caller holding an earlier reference keeps the old collection.
        /// </summary>
        private FileOutputSettingsCollection currentSettings = new FileOutputSettingsCollection();
        #endregion

        #region IDopOutputSettingsManager

        /// <summary>
        /// Get currently active output settings
        /// </summary>

        public ObservableCollection<IFileOutputSettings> ActiveOutputSettings
        {
            get { return currentSettings; }
        }

        /// <summary>
        /// Get all available output settings
        /// </summary>
        public IEnumerable<IFileOutputSettings> AvailableOutputSettings
        {
            get { return availableSettings; }
        }

        #region preserve xmp sidecar

        public bool PrefsPreserveXmpSidecar
        {
            get
            {
                return processingSettings.PreserveXMPSidecar;
            }
            set
            {
                // Stored only in the processing settings, which reach disk when
                // SaveCurrentSettings calls processingSettings.Save.
                processingSettings.PreserveXMPSidecar = value;
            }
        }

        #endregion

        #endregion

        #region Restore and Save settings functions

        /// <summary>
        /// Restore setting saved in configuration
        /// </summary>
        public void RestoreSettings()
        {
            string sxml = dopSettings.OutputSettings;
            if (string.IsNullOrEmpty(sxml))
            {
                Log.Helper.DopCommon().Debug("OutputSettings - Falling back to default values");
                // Generate default values and keep the first one
                bool first = false;
                // Presets are iterated in insertion order, so the standard output is the one
                // enabled. The template sets Enabled to false, so the other clones stay disabled.
                foreach (var settings in AvailableOutputSettings)
                {
                    // Cloned so that the active list holds its own objects rather than the preset
                    // instances.
                    var newSettings = (IFileOutputSettings)settings.Clone();
                    if (first == false)
                    {
                        newSettings.Enabled = true;
                        first = true;
                    }

                    currentSettings.Add(newSettings);
                }
            }
            else
            {
                Log.Helper.DopCommon().Debug("OutputSettings - Restoring output settings from xml");
                using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(sxml)))
                {
                    var deserializedSettings = FileOutputSettingsCollection.FromXml(stream);
                    if (deserializedSettings != null)
                    {
                        currentSettings = deserializedSettings;
                    }
                    else
                    {
                        // When FromXml returns null, the stored string is cleared and the method
                        // recurses. The second call sees an empty string and takes the default
                        // branch, so it recurses at most once. The cleared value reaches disk only
                        // when SaveCurrentSettings next calls dopSettings.Save.
                        dopSettings.OutputSettings = null;
                        RestoreSettings();
                    }
                }
            }
        }

        /// <summary>
        /// Save current output settings into configuration using xml encodage
        /// </summary>
        public void SaveCurrentSettings()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Convert to collection to be sure the serializer works 
                // since ObservableCollection<IModelCopy> is not IXmlSerializable nor serializable
                var outputSettingsCollection = new FileOutputSettingsCollection(ActiveOutputSettings);
                FileOutputSettingsCollection.ToXml(outputSettingsCollection, stream);

                // Rewound so that ReadToEnd starts at the beginning of the serialized XML,
                // wherever ToXml left the position.
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream))
                {
                    dopSettings.OutputSettings = reader.ReadToEnd();
                }

                // Both settings objects are saved together, so the sidecar preference is persisted
                // along with the output list.
                dopSettings.Save();
                processingSettings.Save();
            }
        }
        #endregion
        #region Init output settings
        private void InitializeOutputSettings()
        {
            // Acts as a shared template: each preset is a clone of it. All four therefore start
            // disabled, with the same suffixes and the snapshot suffix from the application
            // settings, before overriding their own fields.
            var model = new FileOutputSettings();
            model.Enabled = false;
            model.RawSuffix = "_raw";
            model.RgbSuffix = "";
            model.SuffixForSnaphot = dopSettings.OutputSettingForDS;

            var standardOutput = (FileOutputSettings)model.Clone();
            standardOutput.OutputName = PelveNex.UI.Properties.Resources.StandardOutput;
            // A new Guid is generated on every construction, so preset Ids differ from one run to
            // the next.
            standardOutput.Id = Guid.NewGuid();
            standardOutput.CustomResolution = 300;
            availableSettings.Add(standardOutput);

            // Only the TIFF and DNG presets set FormatType, so the standard and HDTV presets keep
            // the template's format type.
            var hdtvOutput = (FileOutputSettings)model.Clone();
            hdtvOutput.OutputName = PelveNex.UI.Properties.Resources.HdtvOutput; // Format HD TV
            hdtvOutput.Id = Guid.NewGuid();
            hdtvOutput.CustomResolution = 300;
            hdtvOutput.AllowResampling = true;
            hdtvOutput.OutputWidth = 2048;
            hdtvOutput.InterpolationType = ImageInterpolation.Bicubic;
            availableSettings.Add(hdtvOutput);

            var tiffOutput = (FileOutputSettings)model.Clone();
            tiffOutput.OutputName = PelveNex.UI.Properties.Resources.TiffOutput;
            tiffOutput.Id = Guid.NewGuid();
            tiffOutput.FormatType = OutputFormatType.Tiff;
            tiffOutput.TiffQuality = TiffQualityMode.Tiff16bit;
            tiffOutput.CustomResolution = 300;
            availableSettings.Add(tiffOutput);

            var dngOutput = (FileOutputSettings)model.Clone();
            dngOutput.Id = Guid.NewGuid();
            dngOutput.OutputName = PelveNex.UI.Properties.Resources.DngOutput;
            dngOutput.FormatType = OutputFormatType.Dng;
            // DNG is the only preset at resolution 72; the other three use 300.
            dngOutput.CustomResolution = 72;
            availableSettings.Add(dngOutput);
        }
        #endregion

        #region IService methods

        public void InitService()
        {
            RestoreSettings();
        }

        /// <summary>
        /// Always allows closing, and CloseService has nothing to release.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }
        #endregion
    }
}
