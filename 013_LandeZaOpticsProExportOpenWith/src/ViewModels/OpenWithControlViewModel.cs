/*
 * Drives the open-with dialog, where the user picks a target application and an output format
 * before the export. Format choice and the recent-application selection are written straight into
 * the shared IOpenWithSession and its output settings. DNG is offered only when every selected
 * item is raw. The view is reached through Messenger, with this instance as the token: a file
 * dialog is requested that way, and the window is closed by CloseWindowMessage. Recent
 * applications and the serialized session are saved to user settings on close or open.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
    using LandeZa.OpticsPro.Export.OpenWith.Properties;
    using LandeZa.OpticsPro.OutputSettings;

    using PelveNex.Interfaces;

    using PelveNex.ViewModel;
    using PelveNex.UI.Serialization;

    using Microsoft.Win32;

    using PostSharp.Patterns.Contracts;

    using Solvanex.Mvvm.Commands;
    using Solvanex.Mvvm.DialogBox;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    using GalaSoft.MvvmLight.Messaging;
    using Resources = LandeZa.OpticsPro.Export.OpenWith.Properties.Resources;
    using Settings = LandeZa.OpticsPro.Export.OpenWith.Properties.Settings;

    internal class OpenWithControlViewModel : ViewModelBase
    {
        private readonly IDirectoryHelper directoryHelper;

        private readonly IOpenWithSession openWithSession;

        private readonly LandeZa.OpticsPro.Interfaces.OutputSettings.IFileOutputSettings outputSettings;

        /// <summary>
        /// Both parameters carry NotNull contracts. The session must also hold output settings,
        /// otherwise ArgumentException is thrown. Those settings are captured before the format
        /// list and the DNG fallback below, because both read them.
        /// </summary>
        public OpenWithControlViewModel([NotNull] IOpenWithSession openWithSession, [NotNull] IDirectoryHelper directoryHelper)
        {
            if (openWithSession.OutputSettings == null)
            {
                throw new ArgumentException("Output settings are null.", "openWithSession");
            }

            this.openWithSession = openWithSession;
            this.directoryHelper = directoryHelper;

            this.outputSettings = this.openWithSession.OutputSettings;

            this.BrowseExecutablePathCommand = new RelayCommand(this.BrowseFilePath);
            this.CloseCommand = new RelayCommand(o => this.CloseDialog(false));
            // The OpenWith command is enabled only while CanOpenWith holds: a selected application
            // whose executable still exists.
            this.OpenWithCommand = new RelayCommand(this.OpenWith, this.CanOpenWith);

            this.InitializeOutputFormats();

            // A saved DNG format is switched to JPEG when the selection contains non-raw items.
            // The switch goes through the setter, which also clears ExportOriginalImages and
            // raises change notifications.
            if (this.outputSettings.FormatType == OutputFormatType.Dng && !this.CanProcessToDng())
            {
                this.ImageFormat = ExportImageFormat.Jpeg;
            }

            // Created last. The Application getter, and every helper that uses it, depends on this
            // collection.
            this.RecentApplications = new RecentApplicationsCollectionViewModel();
        }

        public override void Cleanup()
        {
            this.RecentApplications.Dispose();
            base.Cleanup();
        }

        /// <summary>
        /// Original is not an OutputFormatType value; it is represented by the session flag
        /// ExportOriginalImages, which overrides FormatType. The other values are cast by their
        /// numeric value, so Jpeg, Tiff and Dng must line up in both enums. Choosing Original
        /// leaves FormatType untouched, so switching back restores only what is set next.
        /// </summary>
        public ExportImageFormat ImageFormat
        {
            get
            {
                if (this.openWithSession.ExportOriginalImages)
                {
                    return ExportImageFormat.Original;
                }

                return (ExportImageFormat)this.outputSettings.FormatType;
            }

            set
            {
                if (value == ExportImageFormat.Original)
                {
                    this.openWithSession.ExportOriginalImages = true;
                }
                else
                {
                    this.openWithSession.ExportOriginalImages = false;
                    this.outputSettings.FormatType = (OutputFormatType)value;
                }

                this.RaisePropertyChanged(() => this.ImageFormat);
                this.RaisePropertyChanged(() => this.VisibleSections);
            }
        }

        public IEnumerable<ExportImageFormat> OutputFormats { get; private set; }

        /// <summary>
        /// The getter maps the session's application to its entry in the recent list, and returns
        /// null if that entry is absent. The setter writes and notifies only when the underlying
        /// IApplication reference changes.
        /// </summary>
        public ApplicationViewModel Application
        {
            get
            {
                return this.RecentApplications.Find(this.openWithSession.Application);
            }

            set
            {
                var application = value == null ? null : value.Application;

                if (this.openWithSession.Application != application)
                {
                    this.openWithSession.Application = application;
                    this.RaisePropertyChanged(() => this.Application);
                }
            }
        }

        public OutputSettingsSections VisibleSections
        {
            get
            {
                // No output sections are shown for original files or DNG. Otherwise every section
                // is shown except Format and DestinationPath.
                if (this.openWithSession.ExportOriginalImages || this.openWithSession.OutputSettings.FormatType == OutputFormatType.Dng)
                {
                    return OutputSettingsSections.None;
                }

                return OutputSettingsSections.All & ~(OutputSettingsSections.Format | OutputSettingsSections.DestinationPath);
            }
        }

        public RecentApplicationsCollectionViewModel RecentApplications { get; private set;}

        public IFileOutputSettings OutputSettings
        {
            get
            {
                return this.outputSettings;
            }
        }

        public RelayCommand BrowseExecutablePathCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        public RelayCommand OpenWithCommand { get; private set; }

        /// <summary>
        /// The message is sent with this instance as the token, and OpenWithControl registers for
        /// that token to show the dialog. The remembered folder is used as the start folder only if
        /// it still exists.
        /// </summary>
        private void BrowseFilePath(object obj)
        {
            var dialog = new ShowDialogMessage<OpenFileDialog>(this, 
                (d,s) => this.OnFileSelected(s));
            dialog.Instance.Filter = Resources.BrowseFilter;
            dialog.Instance.Multiselect = false;

            if (!string.IsNullOrEmpty(Settings.Default.LastApplicationFolder) 
                && this.directoryHelper.Exists(Settings.Default.LastApplicationFolder))
            {
                dialog.Instance.InitialDirectory = Settings.Default.LastApplicationFolder;
            }

            Messenger.Default.Send(dialog, this);
        }

        /// <summary>
        /// An empty path is ignored. Adding the path rebuilds the recent-list view models, so the
        /// lookup comes after the add. The folder is stored only in memory until a later
        /// Settings.Save.
        /// </summary>
        private void OnFileSelected(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                this.RecentApplications.Add(filePath);
                this.Application = this.RecentApplications.Find(filePath);

                Settings.Default.LastApplicationFolder = Path.GetDirectoryName(filePath);
            }
        }

        /// <summary>
        /// Besides requiring a selection, this checks that the executable is still on disk.
        /// </summary>
        private bool CanOpenWith(object data)
        {
            return this.Application != null && File.Exists(this.Application.FileName);
        }

        /// <summary>
        /// True when no item is non-raw, which includes an empty selection.
        /// </summary>
        private bool CanProcessToDng()
        {
            return this.openWithSession.Items.FirstOrDefault(x => !x.IsRaw) == null;
        }

        /// <summary>
        /// Saves the recent list, which also persists LastApplicationFolder, but not the export
        /// settings. The close command passes false.
        /// </summary>
        private void CloseDialog(bool dialogResult)
        {
            this.RecentApplications.SaveSettings();
            Messenger.Default.Send(new CloseWindowMessage(dialogResult), this);
        }

        /// <summary>
        /// Original, JPEG and TIFF are always offered, and DNG only for all-raw selections.
        /// </summary>
        private void InitializeOutputFormats()
        {
            var formats = new List<ExportImageFormat>();
            formats.Add(ExportImageFormat.Original);
            formats.Add(ExportImageFormat.Jpeg);
            formats.Add(ExportImageFormat.Tiff);

            if (this.CanProcessToDng())
            {
                formats.Add(ExportImageFormat.Dng);
            }

            this.OutputFormats = formats.ToArray();
        }

        /// <summary>
        /// The last usage is updated before the recent list is serialized, so the new timestamp is
        /// saved. The session, including the chosen format, is then serialized with
        /// FileOutputSettings as a known type.
        /// </summary>
        private void OpenWith(object data)
        {
            this.UpdateRecentApplicationLastUsage();
            Messenger.Default.Send(new CloseWindowMessage(true), this);
            this.RecentApplications.SaveSettings();
            this.SaveExportSettings();
        }

        private void UpdateRecentApplicationLastUsage()
        {
            var application = this.Application;
            if (application != null)
            {
                application.UpdateLastUsage();     
            }
        }

        private void SaveExportSettings()
        {
            Settings.Default.ExportSettings = SerializationHelper.Serialize(this.openWithSession, new Type[] { typeof(FileOutputSettings) });
            Settings.Default.Save();
        }
    }
}
