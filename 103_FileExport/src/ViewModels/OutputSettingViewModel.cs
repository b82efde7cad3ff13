/*
 * Presents one file output setting to the UI as display strings and bindable flags. The
 * constructor subscribes to the setting's PropertyChanged event, then computes the format,
 * destination and size texts, and after that each reported change refreshes only the text it
 * affects. Enabled state and name are read and written straight through to the setting. The three
 * texts are cached with private setters, so they change only through the Update methods. Cleanup
 * must be called to unsubscribe, because the setting's event keeps a reference to this view model.
 */
using LandeZa.OpticsPro.Interfaces;
using FileExport.Interfaces;
using FileExport.Properties;
using GalaSoft.MvvmLight;
using System;

namespace FileExport.ViewModels
{
    class OutputSettingViewModel : PelveNex.ViewModel.ViewModelBase
    {
        #region Fields

        private readonly LandeZa.OpticsPro.Interfaces.OutputSettings.IFileOutputSettings outputSetting;

        #region Private UI properties

        private string outputFormat;
        private string outputSize;
        private string destination;
        /// <summary>
        /// This flag starts true in the constructor and is held only here, not in the setting.
        /// </summary>
        private bool canBeDisabled;

        #endregion // Private UI properties

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// A null setting throws ArgumentNullException before anything is subscribed.
        /// </summary>
        public OutputSettingViewModel(LandeZa.OpticsPro.Interfaces.OutputSettings.IFileOutputSettings outputSetting)
        {
            if (outputSetting == null)
            {
                throw new ArgumentNullException("outputSetting");
            }

            this.outputSetting = outputSetting;
            this.canBeDisabled = true;
            this.RegisterEvents();
            // Initialize fills the cached strings once. Without it they would stay null until the
            // setting reported a relevant change.
            this.Initialize();

        }

        #endregion

        #region Properties

        #region UI

        public string Destination
        {
            get
            {
                return destination;
            }
            private set
            {
                // PropertyChanged is raised only when the text differs, so repeated updates with
                // the same value stay silent.
                if (destination != value)
                {
                    destination = value;
                    RaisePropertyChanged(() => this.Destination);
                }
            }

        }

        /// <summary>
        /// This property has no backing field and no setter, so UpdateDestination raises its change
        /// notification.
        /// </summary>
        public bool DestinationIsOriginalFolder
        {
            get
            {
                return this.outputSetting.DestinationIsOriginalFolder;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.outputSetting.Enabled;
            }

            // The value is written straight into the shared setting and announced here, because
            // OnOutputSettingPropertyChanged has no case for Enabled.
            set
            {
                if (outputSetting.Enabled != value)
                {
                    outputSetting.Enabled = value;
                    RaisePropertyChanged(() => this.IsEnabled);
                }
            }
        }

        public bool CanBeDisabled
        {
            get
            {
                return canBeDisabled;
            }
            // The value is only stored and announced here; nothing in this class reads it.
            set
            {
                
                if (canBeDisabled != value)
                {
                    canBeDisabled = value; 
                    this.RaisePropertyChanged(() => this.CanBeDisabled);
                }

            }
        }

        public string OutputImageFormat
        {
            get
            {
                return this.outputFormat;
            }

            private set
            {
                if (this.outputFormat != value)
                {
                    this.outputFormat = value;
                    this.RaisePropertyChanged(() => this.OutputImageFormat);
                }
            }
        }
        
        public string OutputImageSize
        {
            get
            {
                return this.outputSize;
            }

            private set
            {
                if (this.outputSize != value)
                {
                    this.outputSize = value;
                    this.RaisePropertyChanged(() => this.OutputImageSize);
                }
            }
        }

        public LandeZa.OpticsPro.Interfaces.OutputSettings.IFileOutputSettings OutputSetting
        {
            get
            {
                return this.outputSetting;
            }
        }
        
        #endregion // UI
        #region Other

        public string Name
        {
            get
            {
                return outputSetting.OutputName;
            }

            // Name changes pass through to the setting's OutputName and, as with IsEnabled, the
            // switch below has no case for them.
            set
            {
                if (outputSetting.OutputName != value)
                {
                    outputSetting.OutputName = value;
                    RaisePropertyChanged(() => this.Name);
                }
            }
        }

        #endregion // Other

        #endregion // Properties
        #region Methods

        /// <summary>
        /// Removes the subscription made in RegisterEvents. After this, changes to the setting no
        /// longer update the texts.
        /// </summary>
        public override void Cleanup()
        {
            UnregisterEvents();
        }

        private void Initialize()
        {
            UpdateOutputFormat();
            UpdateDestination();
            UpdateOutputSize();
            
        }

        /// <summary>
        /// Maps each setting property to the one text it affects. Destination fields refresh
        /// Destination, format and quality fields refresh OutputImageFormat, and size fields
        /// refresh OutputImageSize. Any other property is ignored.
        /// </summary>
        private void OnOutputSettingPropertyChanged(LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName propertyName)
        {
            switch (propertyName)
            {
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.DestinationFolder:
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.DestinationIsOriginalFolder:
                    UpdateDestination();
                    break;
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.FormatType:
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.TiffQuality:
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.JpegQuality:
                    UpdateOutputFormat();
                    break;
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.OutputSizeUnit:
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.OutputWidth:
                case LandeZa.OpticsPro.Interfaces.OutputSettings.FileOutputSettingsPropertyName.AllowResampling:
                    UpdateOutputSize();
                    break;
                default:
                    break;
            }

        }

        private void RegisterEvents()
        {
            outputSetting.PropertyChanged += OnOutputSettingPropertyChanged;
        }

        private void UnregisterEvents()
        {
            outputSetting.PropertyChanged -= OnOutputSettingPropertyChanged;
        }

        private void UpdateDestination()
        {
            // When DestinationIsOriginalFolder is true, the folder path is ignored and the
            // localized original-folder text is shown instead. DestinationIsOriginalFolder is
            // announced separately because it has no setter to raise it.
            Destination = outputSetting.DestinationIsOriginalFolder ? Resources.OriginalImageFolder : outputSetting.DestinationFolder;
            RaisePropertyChanged(() => this.DestinationIsOriginalFolder);
        }

        private void UpdateOutputFormat()
        {
            LandeZa.OpticsPro.Interfaces.OutputSettings.OutputFormatType formatType = outputSetting.FormatType;
            switch (formatType)
            {
                case LandeZa.OpticsPro.Interfaces.OutputSettings.OutputFormatType.Jpeg:
                    // JPEG quality is formatted with at least two digits, so quality 8 becomes
                    // "08" and 90 stays "90". The resource string supplies the surrounding text.
                    OutputImageFormat = String.Format(Resources.Jpeg, outputSetting.JpegQuality.ToString("00"));
                    break;
                case LandeZa.OpticsPro.Interfaces.OutputSettings.OutputFormatType.Tiff:
                    // The TIFF text joins the upper-cased enum name "TIFF" and the localized
                    // description of the TIFF quality with a space.
                    OutputImageFormat = String.Format("{0} {1}", formatType.ToString().ToUpper(),
                                                      PelveNex.LocalizationHelpers.LocalizedEnumConverter.GetEnumDescription(outputSetting.TiffQuality, ", "));
                    break;
                case LandeZa.OpticsPro.Interfaces.OutputSettings.OutputFormatType.Dng:
                    OutputImageFormat = formatType.ToString().ToUpper();
                    break;
                // Any other format leaves the previous text unchanged, so if the first format seen
                // is unhandled the text stays null.
                default:
                    break;
            }

        }

        private void UpdateOutputSize()
        {
            // Without resampling, the full-size text is shown. With it, the width and the
            // localized unit are joined by a space, so width 1200 gives "1200" followed by the
            // unit's description.
            OutputImageSize = outputSetting.AllowResampling
                                         ? String.Format("{0} {1}", outputSetting.OutputWidth, PelveNex.LocalizationHelpers.LocalizedEnumConverter.GetEnumDescription(outputSetting.OutputSizeUnit, ", "))
                                         : Resources.FullSize;

        }

        #endregion // Methods
    }
}
