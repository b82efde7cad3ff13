/*
 * Exposes an IFileOutputSettings object to a WPF view as bindable properties, commands and choice
 * lists for output format, destination, size, resolution, ICC profile, EXIF and watermark options.
 * Nearly every property reads and writes the wrapped settings object directly and raises a
 * notification only when the value differs. An event handler forwards changes made to that object
 * from elsewhere. The constructor subscribes to that event, fills the choice lists and runs
 * UpdateSettings, which clamps resolution and size into per-unit ranges and forces the fixed
 * values DNG output needs. Cleanup must be called to detach from the settings object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.CorrectionEngine.Color;
using PelveNex.CorrectionEngine.Interfaces.Color;
using PelveNex.ViewModel;
using Solvanex.UI.DialogBox;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Solvanex.Correction.Watermark.ViewModel;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Processing.UI
{
    using System.Windows.Forms;

    using Settings = Solvanex.Processing.Properties.Settings;

    /// <summary>
    /// Apart from the size bounds, the unit-edit flag and the visible sections, it stores no option
    /// values of its own, so two view models over the same settings instance see each other's
    /// changes through that instance's event.
    /// </summary>
    public class OutputSettingsControlViewModel : ViewModelBase
    {        
        #region Constants
        /// <summary>
        /// Resolution limits applied by CheckResolution, one pair per resolution unit.
        /// </summary>
        public const int MinDpi = 72;
        public const int MinPpc = 28;
        public const int MaxDpi = 10000;
        public const int MaxPpc = 3937;
        /// <summary>
        /// Limits for LargestSize per size unit. CheckLargestSize uses them for clamping, and
        /// UpdateSizeBoundaryValues publishes them as MinimumSize and MaximumSize.
        /// </summary>
        public const int MinCm = 1;
        public const int MinInches = 2;
        public const int MinPixels = 100;
        public const int MaxCm = 100;
        public const int MaxInches = 40;
        public const int MaxPixels = 10000;
        #endregion

        #region Private members
        /// <summary>
        /// The model every bound property reads and writes; it is set once in the constructor and
        /// subscribed to until Cleanup.
        /// </summary>
        readonly IFileOutputSettings outputSettings;

        /// <summary>
        /// Nothing in this class changes it after the constructor sets it to true; it is exposed
        /// for the view to bind to.
        /// </summary>
        bool canEditUnitType;

        /// <summary>
        /// Bounds published for the size input. They follow SelectedUnit through
        /// UpdateSizeBoundaryValues, while the clamping itself reads the constants directly.
        /// </summary>
        int minimumSize;
        int maximumSize;

        /// <summary>
        /// Raw section flags as assigned. The VisibleSections getter may hide the watermark section
        /// on top of this value, but HasAdvancedSettings tests this raw field.
        /// </summary>
        OutputSettingsSections visibleSections;
        #endregion



        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputSettingsControlViewModel"/> class.
        /// </summary>
        /// <param name="outputSettings">The output settings.</param>
        public OutputSettingsControlViewModel([NotNull] IFileOutputSettings outputSettings)
        {
            // The explicit check makes a null argument fail here with ArgumentNullException,
            // before the event subscription below dereferences it.
            if (outputSettings == null)
                { throw new ArgumentNullException("outputSettings"); }

            this.outputSettings = outputSettings;
            // The settings object's event passes a FileOutputSettingsPropertyName rather than the
            // usual sender and args. While subscribed, the settings object holds a reference to
            // this instance, which Cleanup removes.
            this.outputSettings.PropertyChanged += OutputSettings_OnPropertyChanged;

            canEditUnitType = true;

            // Both browse commands are enabled only while the matching option selects a custom
            // value. The setters of SelectedIccProfile and SelectedDestinationType raise
            // CanExecuteChanged so the buttons update.
            ChooseCustomIccProfileCommand = new RelayCommand(
                ChooseIccProfile, () => SelectedIccProfile == ImageIccProfile.Custom);

            ChooseDestinationPathCommand = new RelayCommand(
                ChooseDestinationPath, () => SelectedDestinationType == DestinationType.CustomFolder);

            CleanDestinationPathCommand = new RelayCommand(CleanDestinationPath);

            // Starts with every section shown; the owner can narrow it afterwards through
            // VisibleSections.
            VisibleSections = OutputSettingsSections.All;

            // The watermark editor works on the same Watermark object whose Active flag
            // AllowWatermark toggles.
            this.WatermarkViewModel = new WatermarkControlViewModel(this.outputSettings.Watermark);

            // UpdateSettings runs after the lists exist so that values loaded out of range, or not
            // matching the DNG rules, are corrected through the normal setters.
            Initialize();
            UpdateSettings();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Pass-through to the model; the notification is raised only when the value actually
        /// changes, the pattern most setters below follow.
        /// </summary>
        public bool AllowResampling
        {
            get { return outputSettings.AllowResampling; }
            set
            {
                if (outputSettings.AllowResampling != value)
                {
                    outputSettings.AllowResampling = value;
                    RaisePropertyChanged(() => AllowResampling);
                }
            }
        }

        /// <summary>
        /// Reads and writes the Active flag of the shared watermark object; UpdateFormatSettings
        /// clears it for DNG output.
        /// </summary>
        public bool AllowWatermark
        {
            get { return this.outputSettings.Watermark.Active; }
            set
            {
                if (this.outputSettings.Watermark.Active != value)
                {
                    this.outputSettings.Watermark.Active = value;
                    RaisePropertyChanged(() => AllowWatermark);
                }
            }
        }

        /// <summary>
        /// True only while the Custom profile is selected; SelectedIccProfile and the event handler
        /// raise its notification when the profile changes.
        /// </summary>
        public bool CanBrowseCustomIccProfile
        {
            get { return outputSettings.IccProfile == ImageIccProfile.Custom; }
        }

        /// <summary>
        /// Same condition as the CanExecute of ChooseDestinationPathCommand, expressed through the
        /// model flag instead of the enum.
        /// </summary>
        public bool CanBrowseCustomDestinationPath
        {
            get { return !outputSettings.DestinationIsOriginalFolder; }
        }

        public bool CanEditUnitType
        {
            get { return canEditUnitType; }
            set
            {
                if (canEditUnitType != value)
                {
                    canEditUnitType = value;
                    RaisePropertyChanged(() => CanEditUnitType);
                }
            }
        }

        /// <summary>
        /// The CanEdit and CanSelect flags below depend only on the format. JPEG and TIFF settings
        /// each need their own format. EXIF, resolution, resampling, ICC and watermark settings are
        /// disabled only for DNG. UpdateFormatSettings raises all of them.
        /// </summary>
        public bool CanEditExifSettings
        {
            get { return outputSettings.FormatType != OutputFormatType.Dng; }
        }

        public bool CanEditJpegSettings
        {
            get { return outputSettings.FormatType == OutputFormatType.Jpeg; }
        }

        public bool CanEditResolutionSettings
        {
            get { return outputSettings.FormatType != OutputFormatType.Dng; }
        }

        public bool CanEditResamplingSettings
        {
            get { return outputSettings.FormatType != OutputFormatType.Dng; }
        }

        public bool CanSelectIccProfile
        {
            get { return outputSettings.FormatType != OutputFormatType.Dng; }
        }

        public bool CanEditTiffSettings
        {
            get { return outputSettings.FormatType == OutputFormatType.Tiff; }
        }

        public bool CanEditWatermarkSettings
        {
            get { return outputSettings.FormatType != OutputFormatType.Dng; }
        }

        /// <summary>
        /// Full path of the chosen profile file; ChooseIccProfile sets it only after the file opens
        /// as a valid, non-device-link profile.
        /// </summary>
        public string CustomIccProfile
        {
            get { return outputSettings.CustomIccProfile; }
            set
            {
                if (outputSettings.CustomIccProfile != value)
                {
                    outputSettings.CustomIccProfile = value;
                    RaisePropertyChanged(() => CustomIccProfile);
                }
            }
        }

        /// <summary>
        /// Every change is clamped at once. Setting 50 while the unit is dpi stores 50 and raises
        /// the notification. CheckResolution then writes 72 back through this setter. On that
        /// second pass CheckResolution computes 72 again, and the equality check ends the
        /// recursion.
        /// </summary>
        public int CustomResolution
        {
            get { return outputSettings.CustomResolution; }
            set
            {
                if (outputSettings.CustomResolution != value)
                {
                    outputSettings.CustomResolution = value;
                    RaisePropertyChanged(() => CustomResolution);
                    CheckResolution();
                }
            }
        }

        /// <summary>
        /// Maps onto the model's DestinationFolder; it is not validated here, and
        /// CleanDestinationPathCommand only trims it.
        /// </summary>
        public string DestinationPath
        {
            get { return outputSettings.DestinationFolder; }
            set
            {
                if (outputSettings.DestinationFolder != value)
                {
                    outputSettings.DestinationFolder = value;
                    RaisePropertyChanged(() => DestinationPath);
                }
            }            
        }

        /// <summary>
        /// True when any of the five listed sections is visible. Watermark is not among them, so
        /// the result doesn't depend on the watermark setting read by VisibleSections.
        /// </summary>
        public bool HasAdvancedSettings
        {
            get
            {
                return visibleSections.HasFlag(OutputSettingsSections.Quality) ||
                       visibleSections.HasFlag(OutputSettingsSections.Resize) ||
                       visibleSections.HasFlag(OutputSettingsSections.Resolution) ||
                       visibleSections.HasFlag(OutputSettingsSections.IccProfiles) ||
                       visibleSections.HasFlag(OutputSettingsSections.ExifRemoval);
            }
        }

        /// <summary>
        /// Only DNG output gets a tooltip, a resource text explaining the ICC selection; all other
        /// formats return null so no tooltip shows.
        /// </summary>
        public string IccProfileTooltip
        {
            get
            {
                if (outputSettings.FormatType != OutputFormatType.Dng)
                    return null;
            
                return Properties.Resources.Process_Export_ICCProfile_DNGTooltip;
            }
        }

        /// <summary>
        /// This list, the three after it and the three further down are filled once in Initialize
        /// with every value of their enum, and their setters raise no notification.
        /// </summary>
        public IEnumerable<DestinationType> DestinationTypes { get; private set; }

        public IEnumerable<OutputFormatType> Formats { get; private set; }

        public IEnumerable<ImageIccProfile> IccProfiles { get; private set; }

        public IEnumerable<ImageInterpolation> InterpolationTypes { get; private set; }

        /// <summary>
        /// Unlike its neighbours, this setter has no equality check, so every assignment writes the
        /// model and raises the notification.
        /// </summary>
        public double JpegQuality
        {
            get { return outputSettings.JpegQuality; }
            set
            {
                outputSettings.JpegQuality = value;
                RaisePropertyChanged(() => JpegQuality);
            }
        }

        /// <summary>
        /// Stored as the model's OutputWidth. Each change is clamped by CheckLargestSize to the
        /// range of the current unit; for example, 50 in inches becomes 40.
        /// </summary>
        public int LargestSize
        {
            get { return outputSettings.OutputWidth; }
            set
            {
                if (outputSettings.OutputWidth != value)
                {
                    outputSettings.OutputWidth = value;
                    RaisePropertyChanged(() => LargestSize);
                    CheckLargestSize();
                }
            }
        }

        /// <summary>
        /// Published for the view only; UpdateSizeBoundaryValues sets it together with MinimumSize
        /// whenever the unit is applied.
        /// </summary>
        public int MaximumSize
        {
            get { return maximumSize; }
            set
            {
                if (maximumSize != value)
                {
                    maximumSize = value;
                    RaisePropertyChanged(() => MaximumSize);
                }
            }
        }

        public int MinimumSize
        {
            get { return minimumSize; }
            set
            {
                if (minimumSize != value)
                {
                    minimumSize = value;
                    RaisePropertyChanged(() => MinimumSize);
                }
            }
        }

        /// <summary>
        /// True means only the ColorSpace EXIF field is kept and false means all are. Any model
        /// value other than exactly ColorSpace reads as false here.
        /// </summary>
        public bool RemoveExif
        {
            get { return outputSettings.SavedExifFields == ExifFields.ColorSpace; }
            set
            {
                outputSettings.SavedExifFields = value ? ExifFields.ColorSpace : ExifFields.All;
                RaisePropertyChanged(() => RemoveExif);
            }
        }

        /// <summary>
        /// Two-valued view over the model's DestinationIsOriginalFolder flag. The setter compares
        /// through that flag, so any value other than OriginalFolder counts as a custom folder.
        /// </summary>
        public DestinationType SelectedDestinationType
        {
            get { return outputSettings.DestinationIsOriginalFolder ? DestinationType.OriginalFolder : DestinationType.CustomFolder; }
            set
            {
                if (outputSettings.DestinationIsOriginalFolder != (value == DestinationType.OriginalFolder))
                {
                    outputSettings.DestinationIsOriginalFolder = value == DestinationType.OriginalFolder;
                    RaisePropertyChanged(() => SelectedDestinationType);
                    RaisePropertyChanged(() => CanBrowseCustomDestinationPath);
                    ((RelayCommand)ChooseDestinationPathCommand).RaiseCanExecuteChanged();
                    // Switching to a custom folder while none is set opens the folder dialog at
                    // once; cancelling it leaves the folder empty.
                    if (CanBrowseCustomDestinationPath && string.IsNullOrEmpty(outputSettings.DestinationFolder))
                        { ChooseDestinationPath(); }
                }
            }
        }

        /// <summary>
        /// After storing the format, UpdateFormatSettings forces the DNG values and refreshes every
        /// capability flag; the handler does the same when the format changes elsewhere.
        /// </summary>
        public OutputFormatType SelectedFormat
        {
            get { return outputSettings.FormatType; }
            set
            {
                if (outputSettings.FormatType != value)
                {
                    outputSettings.FormatType = value;
                    RaisePropertyChanged(() => SelectedFormat);
                    UpdateFormatSettings();
                }
            }
        }

        public ImageIccProfile SelectedIccProfile
        {
            get { return outputSettings.IccProfile; }
            set
            {
                if (outputSettings.IccProfile != value)
                {
                    outputSettings.IccProfile = value;
                    RaisePropertyChanged(() => SelectedIccProfile);
                    RaisePropertyChanged(() => CanBrowseCustomIccProfile);
                    ((RelayCommand)ChooseCustomIccProfileCommand).RaiseCanExecuteChanged();

                    // Choosing Custom with no file set opens the file dialog immediately. If the
                    // user cancels or picks an invalid file, Custom stays selected with an empty
                    // path.
                    if (CanBrowseCustomIccProfile && string.IsNullOrEmpty(outputSettings.CustomIccProfile))
                        { ChooseIccProfile(); }
                }
            }
        }

        public ImageInterpolation SelectedInterpolation
        {
            get { return outputSettings.InterpolationType; }
            set
            {
                if (outputSettings.InterpolationType != value)
                {
                    outputSettings.InterpolationType = value;
                    RaisePropertyChanged(() => SelectedInterpolation);
                }
            }
        }

        /// <summary>
        /// Changing the unit clamps the number to the new unit's range without converting it. For
        /// example, 10000 dpi switched to another unit becomes 3937, and 30 switched back to dpi
        /// becomes 72.
        /// </summary>
        public ImageResolutionUnit SelectedResolutionUnit
        {
            get { return outputSettings.ResolutionUnit; }
            set
            {
                if (outputSettings.ResolutionUnit != value)
                {
                    outputSettings.ResolutionUnit = value;
                    RaisePropertyChanged(() => SelectedResolutionUnit);
                    CheckResolution();
                }
            }
        }

        public TiffQualityMode SelectedTiffQuality
        {
            get { return outputSettings.TiffQuality; }
            set
            {
                if (outputSettings.TiffQuality != value)
                {
                    outputSettings.TiffQuality = value;
                    RaisePropertyChanged(() => SelectedTiffQuality);
                }
            }
        }

        /// <summary>
        /// Order matters here. The bounds are updated for the new unit first, then LargestSize is
        /// reset to that unit's default, discarding the previous size rather than converting it.
        /// </summary>
        public ImageSizeUnit SelectedUnit
        {
            get { return outputSettings.OutputSizeUnit; }
            set
            {
                if (outputSettings.OutputSizeUnit != value)
                {
                    outputSettings.OutputSizeUnit = value;
                    RaisePropertyChanged(() => SelectedUnit);
                    UpdateSizeBoundaryValues();
                    UpdateLargestSizeValue();
                }
            }
        }

        public IFileOutputSettings OutputSettings
        {
            get { return outputSettings; }
        }

        public string Suffix
        {
            get { return outputSettings.Suffix; }
            set
            {
                if (outputSettings.Suffix != value)
                {
                    outputSettings.Suffix = value;
                    RaisePropertyChanged(() => Suffix);
                }
            }
        }

        public IEnumerable<ImageResolutionUnit> ResolutionUnits { get; private set; }

        public IEnumerable<TiffQualityMode> TiffQualityModes { get; private set; }

        public IEnumerable<ImageSizeUnit> Units { get; private set; }

        /// <summary>
        /// The getter hides the Watermark section whenever the watermark library's
        /// ShowWatermarkOptions setting is off, without changing the stored flags. The setter
        /// compares against the stored flags, not the filtered value.
        /// </summary>
        public OutputSettingsSections VisibleSections
        {
            get
            {
                var sections = this.visibleSections;
                if (!Solvanex.Correction.Watermark.Properties.Settings.Default.ShowWatermarkOptions)
                {
                    sections &= ~OutputSettingsSections.Watermark;
                }

                return sections;
            }
            set
            {
                if (visibleSections != value)
                {
                    visibleSections = value;
                    RaisePropertyChanged(() => VisibleSections);
                    // HasAdvancedSettings depends on the same flags, so it is refreshed together
                    // with them.
                    RaisePropertyChanged(() => HasAdvancedSettings);
                }
            }
        }

        /// <summary>
        /// This command is typed as RelayCommand. The two below are exposed as ICommand and cast
        /// back to RelayCommand inside the setters to raise CanExecuteChanged.
        /// </summary>
        public RelayCommand CleanDestinationPathCommand { get; private set; }

        public ICommand ChooseCustomIccProfileCommand { get; private set; }

        public ICommand ChooseDestinationPathCommand { get; private set; }


        public WatermarkControlViewModel WatermarkViewModel { get; private set; }
        #endregion        

        #region Public methods
        /// <summary>
        /// Granulated cleanup for dispose.
        /// </summary>
        public override void Cleanup()
        {
            // Detaches from the settings object first so no further events reach this instance
            // while it and the watermark view model are torn down.
            outputSettings.PropertyChanged -= OutputSettings_OnPropertyChanged;
            this.WatermarkViewModel.Cleanup();

            base.Cleanup();
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize()
        {
            // Each Selected assignment in this method writes the value the model already holds, so
            // the setter's equality check skips it. None of their side effects (dialogs, clamping,
            // DNG rules) run, which is why the constructor calls UpdateSettings afterwards.
            Formats = Enum.GetValues(typeof(OutputFormatType)).Cast<OutputFormatType>();
            SelectedFormat = outputSettings.FormatType;

            TiffQualityModes = Enum.GetValues(typeof(TiffQualityMode)).Cast<TiffQualityMode>();
            SelectedTiffQuality = outputSettings.TiffQuality;

            DestinationTypes = Enum.GetValues(typeof(DestinationType)).Cast<DestinationType>();
            SelectedDestinationType = outputSettings.DestinationIsOriginalFolder ? DestinationType.OriginalFolder : DestinationType.CustomFolder;

            Units = Enum.GetValues(typeof(ImageSizeUnit)).Cast<ImageSizeUnit>();
            SelectedUnit = outputSettings.OutputSizeUnit;

            ResolutionUnits = Enum.GetValues(typeof(ImageResolutionUnit)).Cast<ImageResolutionUnit>();
            SelectedResolutionUnit = outputSettings.ResolutionUnit;

            InterpolationTypes = Enum.GetValues(typeof(ImageInterpolation)).Cast<ImageInterpolation>();
            SelectedInterpolation = outputSettings.InterpolationType;

            IccProfiles = Enum.GetValues(typeof(ImageIccProfile)).Cast<ImageIccProfile>();
            SelectedIccProfile = outputSettings.IccProfile;
        }

        /// <summary>
        /// Chooses the destination path.
        /// </summary>
        void ChooseDestinationPath()
        {
            // Falls back to the last remembered folder when no destination is set. If the
            // resulting folder doesn't exist, it falls back to an empty path; Directory.Exists is
            // false for an empty path too.
            string path = DestinationPath;

            if (string.IsNullOrEmpty(path))
            { path = Settings.Default.LastDir_DestFolderOutputSetting; }

            if (!Directory.Exists(path))
            { path = string.Empty; }

            // The dialog is not shown here. The message goes out on the default MVVM Light
            // messenger, and the recipient that handles it reports the chosen folder to
            // BrowseCallback.
            var message = new FolderBrowserDialogMessage(this, BrowseCallback);
            message.Dialog.RootFolder = Environment.SpecialFolder.Desktop;
            message.Dialog.SelectedPath = path;
            message.Dialog.ShowNewFolderButton = true;
            message.Dialog.Description = Properties.Resources.RetrieveFolder;
            Messenger.Default.Send(message);
        }

        /// <summary>
        /// Callback for ChooseDestinationPath.
        /// </summary>
        /// <param name="selectedPath"></param>
        void BrowseCallback(string selectedPath)
        {
            // An empty selection, as from a cancelled dialog, changes nothing. Otherwise the
            // folder becomes the destination and is saved as the start folder for the next browse.
            if (!string.IsNullOrEmpty(selectedPath))
            {
                DestinationPath = selectedPath;
                Settings.Default.LastDir_DestFolderOutputSetting = selectedPath;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Chooses the ICC profile.
        /// </summary>
        void ChooseIccProfile()
        {
            OpenFileDialog oFd = new OpenFileDialog();
            oFd.Multiselect = false;

            // Starts in the last folder a profile was loaded from, or in a fixed system folder
            // when none is saved. RestoreDirectory puts the process's current directory back after
            // the dialog closes.
            oFd.InitialDirectory = string.IsNullOrEmpty(Settings.Default.LastDir_ICCProfileOutputSetting) ? "C:\\Windows\\System32\\spool\\drivers\\color" : Settings.Default.LastDir_ICCProfileOutputSetting;
            oFd.RestoreDirectory = true;
            oFd.Filter = "ICC Profiles(*.icc;*.icm)|*.icc;*.icm";

            if (oFd.ShowDialog() == DialogResult.OK)
            {
                bool validIccProfile;
                // Opening the file as a ColorSpace is the validity test. Any exception while
                // loading counts as invalid, and a profile that loads but reports itself invalid
                // or is a device-link profile is rejected as well.
                try
                {
                    using (ColorSpace profile = new PelveNex.CorrectionEngine.Color.ColorSpace(oFd.FileName))
                    {
                        validIccProfile = profile.IsValid && profile.Class != ProfileClass.DeviceLinkProfile;
                    }
                }
                catch (Exception)
                {
                    validIccProfile = false;
                }

                // Only a valid profile updates CustomIccProfile and the remembered folder. An
                // invalid one leaves the previous path and shows an error box titled with the main
                // window's title.
                if (validIccProfile)
                {
                    CustomIccProfile = oFd.FileName;
                    Settings.Default.LastDir_ICCProfileOutputSetting = Path.GetDirectoryName(CustomIccProfile);
                    Settings.Default.Save();
                }
                else
                {
                    string sMessage = Properties.Resources.InvalidIccProfileExport;
                    string sTitle = PelveNex.Extensibility.Services.Helper.MainWindow().Title;
                    LandeZaMessageBox.Show(sMessage, sTitle, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error,
                                        LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Ok, false);
                }
            }
        }

        /// <summary>
        /// Fixes the <see cref="LargestSize"/> value, it must be
        /// in the boundaries of <see cref="MinimumSize"/> and
        /// <see cref="MaximumSize"/>.
        /// </summary>
        void CheckLargestSize()
        {
            // Clamps to the current unit's range; for example, 5 pixels becomes 100 and 12000
            // becomes 10000. Writing back through LargestSize re-enters this method, and the
            // equality check stops it once the value is in range. A unit without a case is left
            // unclamped.
            switch (SelectedUnit)
            {
                case ImageSizeUnit.Centimeters:
                    LargestSize = Math.Min(MaxCm, Math.Max(MinCm, outputSettings.OutputWidth));
                    break;

                case ImageSizeUnit.Inches:
                    LargestSize = Math.Min(MaxInches, Math.Max(MinInches, outputSettings.OutputWidth));
                    break;

                case ImageSizeUnit.Pixels:
                    LargestSize = Math.Min(MaxPixels, Math.Max(MinPixels, outputSettings.OutputWidth));
                    break;
            }
        }

        /// <summary>
        /// Fixes the <see cref="CustomResolution"/> value, it must be
        /// in the boundaries of <see cref="MinPpc"/>/<see cref="MaxPpc"/>
        /// or <see cref="MinDpi"/>/<see cref="MaxDpi"/>.
        /// </summary>
        void CheckResolution()
        {
            // Only dpi is tested, so every other resolution unit gets the ppc range.
            if (SelectedResolutionUnit == ImageResolutionUnit.dpi)
            {
                CustomResolution = Math.Min(MaxDpi, Math.Max(MinDpi, outputSettings.CustomResolution));
            }
            else
            {
                CustomResolution = Math.Min(MaxPpc, Math.Max(MinPpc, outputSettings.CustomResolution));
            }
        }

        /// <summary>
        /// Synchronizes this instance with the <see cref="OutputFormatType"/> value.
        /// </summary>
        void UpdateFormatSettings()
        {
            // DNG output forces fixed values through the public setters, so each raises its own
            // notification and runs its own checks. The unit is set to dpi first so that 72 is
            // then inside the range CheckResolution applies. Resampling is turned off, the
            // Original profile is selected, all EXIF fields are kept and the watermark is turned
            // off.
            if (outputSettings.FormatType == OutputFormatType.Dng)
            {
                SelectedResolutionUnit = ImageResolutionUnit.dpi;
                CustomResolution = MinDpi;
                AllowResampling = false;
                SelectedIccProfile = ImageIccProfile.Original;
                RemoveExif = false;
                AllowWatermark = false;
            }

            // Raised for every format, not only DNG, because leaving DNG re-enables the settings
            // these flags guard.
            RaisePropertyChanged(() => CanEditJpegSettings);
            RaisePropertyChanged(() => CanEditTiffSettings);
            RaisePropertyChanged(() => CanEditExifSettings);
            RaisePropertyChanged(() => CanEditResolutionSettings);
            RaisePropertyChanged(() => CanEditResamplingSettings);
            RaisePropertyChanged(() => CanEditWatermarkSettings);
            RaisePropertyChanged(() => CanSelectIccProfile);
            RaisePropertyChanged(() => IccProfileTooltip);
        }

        /// <summary>
        /// Resets the largest size to the default value of the selected unit.
        /// </summary>
        void UpdateLargestSizeValue()
        {
            // Resets rather than converts, to 15 cm, 6 in or 1024 px. Each default lies inside its
            // unit's range, so the clamp in the LargestSize setter leaves it alone. Any other unit
            // throws NotSupportedException.
            switch (outputSettings.OutputSizeUnit)
            {
                case ImageSizeUnit.Centimeters:
                    LargestSize = 15;
                    break;

                case ImageSizeUnit.Inches:
                    LargestSize = 6;
                    break;

                case ImageSizeUnit.Pixels:
                    LargestSize = 1024;
                    break;

                default:
                    throw new NotSupportedException(string.Format("The unit type '{0}' is not supported.", outputSettings.OutputSizeUnit));
            }
        }

        /// <summary>
        /// Updates the min/max range of the LargestSize
        /// </summary>
        void UpdateSizeBoundaryValues()
        {
            // Must agree with the ranges in CheckLargestSize, which reads the constants directly
            // rather than these properties. An unknown unit throws instead of leaving the bounds
            // stale.
            switch (SelectedUnit)
            {
                case ImageSizeUnit.Centimeters:
                    MinimumSize = MinCm;
                    MaximumSize = MaxCm;
                    break;

                case ImageSizeUnit.Inches:
                    MinimumSize = MinInches;
                    MaximumSize = MaxInches;
                    break;

                case ImageSizeUnit.Pixels:
                    MinimumSize = MinPixels;
                    MaximumSize = MaxPixels;
                    break;

                default:
                    throw new NotSupportedException(string.Format("The value {0} is not supported.", SelectedUnit));
            }
        }

        /// <summary>
        /// Updates the settings.
        /// </summary>
        void UpdateSettings()
        {
            // Runs first because, for DNG, it resets the resolution unit and value that
            // CheckResolution then checks.
            UpdateFormatSettings();
            RaisePropertyChanged(() => CanBrowseCustomDestinationPath);
            RaisePropertyChanged(() => CanBrowseCustomIccProfile);

            // We checks the values of those properties, they might have been
            // loaded from the configuration file with an unauthorized value
            // (ex: resolution inside an authorized range but not valid
            // according to the required step)

            CheckResolution();
            // Unlike a unit change, this path clamps the loaded size but keeps it instead of
            // resetting it to the unit default.
            UpdateSizeBoundaryValues();
            CheckLargestSize();
        }

        /// <summary>
        /// Handles the OnPropertyChanged event of the OutputSettings.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        void OutputSettings_OnPropertyChanged(FileOutputSettingsPropertyName propertyName)
        {
            // Mirrors changes made to the settings object into this view model's notifications.
            // Changes that can leave a value out of range (format, resolution unit or value,
            // width, size unit) also rerun the setters' checks, which do nothing when the value is
            // already valid. Unlisted property names are ignored.
            switch (propertyName)
            {
                case FileOutputSettingsPropertyName.FormatType:
                    RaisePropertyChanged(() => SelectedFormat);
                    UpdateFormatSettings();
                    break;

                case FileOutputSettingsPropertyName.JpegQuality:
                    RaisePropertyChanged(() => JpegQuality);
                    break;

                case FileOutputSettingsPropertyName.TiffQuality:
                    RaisePropertyChanged(() => SelectedTiffQuality);
                    break;

                case FileOutputSettingsPropertyName.DestinationIsOriginalFolder:
                    RaisePropertyChanged(() => SelectedDestinationType);
                    RaisePropertyChanged(() => CanBrowseCustomDestinationPath);
                    break;

                case FileOutputSettingsPropertyName.DestinationFolder:
                    RaisePropertyChanged(() => DestinationPath);
                    break;

                case FileOutputSettingsPropertyName.Suffix:
                    RaisePropertyChanged(() => Suffix);
                    break;

                case FileOutputSettingsPropertyName.ResolutionUnit:
                    RaisePropertyChanged(() => SelectedResolutionUnit);
                    CheckResolution();
                    break;

                case FileOutputSettingsPropertyName.CustomResolution:
                    RaisePropertyChanged(() => CustomResolution);
                    CheckResolution();
                    break;

                case FileOutputSettingsPropertyName.AllowResampling:
                    RaisePropertyChanged(() => AllowResampling);
                    break;

                case FileOutputSettingsPropertyName.OutputWidth:
                    RaisePropertyChanged(() => LargestSize);
                    CheckLargestSize();
                    break;

                // A unit change reported by the model also replaces the current size with the unit
                // default, as the SelectedUnit setter does.
                case FileOutputSettingsPropertyName.OutputSizeUnit:
                    RaisePropertyChanged(() => SelectedUnit);
                    UpdateSizeBoundaryValues();
                    UpdateLargestSizeValue();
                    break;

                case FileOutputSettingsPropertyName.InterpolationType:
                    RaisePropertyChanged(() => SelectedInterpolation);
                    break;

                case FileOutputSettingsPropertyName.IccProfile:
                    RaisePropertyChanged(() => SelectedIccProfile);
                    RaisePropertyChanged(() => CanBrowseCustomIccProfile);
                    break;

                case FileOutputSettingsPropertyName.CustomIccProfile:
                    RaisePropertyChanged(() => CustomIccProfile);
                    break;

                case FileOutputSettingsPropertyName.SavedExifFields:
                    RaisePropertyChanged(() => RemoveExif);
                    break;

                default:
                    // Do nothing
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Removes leading and trailing whitespace from the destination; the setter writes it back
        /// only if trimming changed the string.
        /// </summary>
        void CleanDestinationPath()
        {
            DestinationPath = DestinationPath.Trim();
        }
    }
}
