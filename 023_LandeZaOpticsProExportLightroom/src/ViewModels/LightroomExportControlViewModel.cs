/*
 * Backs the Lightroom export dialog, where the user picks an output format and one of the
 * discovered Lightroom installations; both choices go straight into the session. On export it
 * checks for the Lightroom plugin and offers installation through a yes/no dialog. It then sends a
 * close message and saves the whole session as the ExportSettings string, which the session
 * factory reads back next time. Formats and installations are fixed at construction, and DNG is
 * offered only when every item is raw.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
	using LandeZa.OpticsPro.Export.Lightroom.Properties;
	using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
	using LandeZa.OpticsPro.Export.OpenWith.ViewModels;
	using LandeZa.OpticsPro.Interfaces.OutputSettings;
	using LandeZa.OpticsPro.OutputSettings;
	using PelveNex.UI.Serialization;
	using PelveNex.ViewModel;
	using Solvanex.Mvvm.Commands;
	using Solvanex.Mvvm.DialogBox;
	using PelveNex.UI;
	using GalaSoft.MvvmLight.Messaging;

	public class LightroomExportControlViewModel : ViewModelBase
	{
		#region Fields

		private readonly ILightroomSession session;

		private readonly IFileOutputSettings outputSettings;

		private readonly ILightroomDiscoveryService lightroomDiscoveryService;

		private readonly ILightroomPluginInstaller lightroomPluginInstaller;

		private bool hasLightrooms;

		private ApplicationViewModel selectedLightroom;
		
		#endregion

		#region Constructors

		public LightroomExportControlViewModel(ILightroomSession session, ILightroomDiscoveryService lightroomDiscoveryService, ILightroomPluginInstaller lightroomPluginInstaller)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (session.OutputSettings == null)
			{
				throw new ArgumentException("Output settings are null.", "session");
			}

			if (lightroomDiscoveryService == null)
			{
				throw new ArgumentNullException("lightroomDiscoveryService");
			}

			if (lightroomPluginInstaller == null)
			{
				throw new ArgumentNullException("lightroomPluginInstaller");
			}

			this.session = session;
			this.outputSettings = this.session.OutputSettings;
			this.lightroomDiscoveryService = lightroomDiscoveryService;
			this.lightroomPluginInstaller = lightroomPluginInstaller;

			this.ExportToLightroomCommand = new RelayCommand(this.ExportToLightroom, this.CanExportToLightroom);
			this.CloseCommand = new RelayCommand(o => this.CloseDialog(false));

			this.InitializeOutputFormats();
			// A saved DNG choice cannot stand when any item is not raw, so it falls back to JPEG;
			// for example, three raw files and one JPEG file give Jpeg.
			if (this.outputSettings.FormatType == OutputFormatType.Dng && !this.CanProcessToDng())
			{
				this.ImageFormat = OpenWith.Interfaces.ExportImageFormat.Jpeg;
			}

			this.InitializeLightrooms();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Original is stored as a session flag, not as a format type, so FormatType keeps its last
		/// value while originals are chosen. Other values map onto OutputFormatType by their
		/// numeric value.
		/// </summary>
		public ExportImageFormat ImageFormat
		{
			get
			{
				if (this.session.ExportOriginalImages)
				{
					return ExportImageFormat.Original;
				}
				else
				{
					return (ExportImageFormat)this.outputSettings.FormatType;
				}
			}

			set
			{
				if (value == ExportImageFormat.Original)
				{
					this.session.ExportOriginalImages = true;
				}
				else
				{
					this.session.ExportOriginalImages = false;
					this.outputSettings.FormatType = (OutputFormatType)value;
				}

				// VisibleSections depends on the format as well, so both change notifications are
				// raised.
				this.RaisePropertyChanged(() => this.ImageFormat);
				this.RaisePropertyChanged(() => this.VisibleSections);
			}
		}

		public bool HasLightrooms
		{
			get
			{
				return this.hasLightrooms;
			}

			private set
			{
				if (this.hasLightrooms != value)
				{
					this.hasLightrooms = value;
					this.RaisePropertyChanged(() => this.HasLightrooms);
				}
			}
		}

		public ApplicationViewModel SelectedLightroom
		{
			get
			{
				return this.selectedLightroom;
			}

			set
			{
				if (this.selectedLightroom != value)
				{
					this.selectedLightroom = value;
					// The choice is written straight into the session, or null when nothing is
					// selected, so it is saved along with the other settings.
					this.session.Application = this.selectedLightroom != null ? this.selectedLightroom.Application : null;
					this.RaisePropertyChanged(() => this.SelectedLightroom);
				}
			}
		}

		public IEnumerable<ExportImageFormat> OutputFormats { get; private set; }

		public IFileOutputSettings OutputSettings => this.outputSettings;

		public IEnumerable<ApplicationViewModel> LightroomApplications { get; private set; }

		public OutputSettingsSections VisibleSections
		{
			get
			{
				// Originals and DNG get no resize, resolution or quality options.
				if (this.session.ExportOriginalImages || this.session.OutputSettings.FormatType == OutputFormatType.Dng)
				{
					return OutputSettingsSections.None;
				}
				else
				{
					return OutputSettingsSections.Resize | OutputSettingsSections.Resolution | OutputSettingsSections.Quality;
				}
			}
		}

		public RelayCommand CloseCommand { get; private set; }

		public RelayCommand ExportToLightroomCommand { get; private set; }

		#endregion

		#region Private Methods

		private bool CanExportToLightroom(object data)
		{
			// Needs a selected installation whose executable file still exists on disk.
			return this.selectedLightroom != null && File.Exists(this.SelectedLightroom.FileName);
		}

		private bool CanProcessToDng()
		{
			// True when no item is non-raw, which also holds for an empty item list.
			return this.session.Items.FirstOrDefault(x => !x.IsRaw) == null;
		}

		private void CloseDialog(bool dialogResult)
		{
			Messenger.Default.Send(new CloseWindowMessage(dialogResult), this);
		}

		private void InitializeOutputFormats()
		{
			var outputFormats = new List<ExportImageFormat>();
			outputFormats.Add(ExportImageFormat.Original);
			outputFormats.Add(ExportImageFormat.Jpeg);
			outputFormats.Add(ExportImageFormat.Tiff);

			if (this.CanProcessToDng())
			{
				outputFormats.Add(ExportImageFormat.Dng);
			}

			this.OutputFormats = outputFormats.ToArray();
		}

		private void InitializeLightrooms()
		{
			// Sorted newest version first, so the fallback in RestoreSelectedLightroom picks the
			// newest installation.
			this.LightroomApplications = this.lightroomDiscoveryService.DiscoveredLightroomVersions.OrderByDescending(x => x.Version).Select(x => new ApplicationViewModel(x)).ToArray();
			// Must follow the assignment above, because the restore searches
			// LightroomApplications.
			this.RestoreSelectedLightroom();
			this.HasLightrooms = this.LightroomApplications.Any();
		}

		private void ExportToLightroom(object data)
		{
			// Without the plugin, export waits for the user's answer, and
			// HandleLightroomPluginInstallerResult continues from there.
			if (!this.lightroomPluginInstaller.IsLightroomPluginInstalled)
			{
				var dialogMessage = new LandeZaDialogMessage(Resources.LightroomInstallContent, Resources.LightroomInstallTitle, LandeZaMessageBoxImage.Information, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Cancel, this.HandleLightroomPluginInstallerResult);
				dialogMessage.OverrideButtonCaption(LandeZaMessageBoxResult.Yes, Resources.InstallNow);
				Messenger.Default.Send(dialogMessage, this);
			}
			else
			{
				// UpgradeIfNeeded runs before saving on every export where the plugin is present.
				this.lightroomPluginInstaller.UpgradeIfNeeded(false);
				this.SaveAndClose();
			}
		}

		private void HandleLightroomPluginInstallerResult(LandeZaMessageBoxResult result)
		{
			if (result == LandeZaMessageBoxResult.Yes)
			{
				// Installation is checked again afterwards; if it failed, the dialog stays open
				// and nothing is saved.
				this.lightroomPluginInstaller.InstallIfNeeded();

				// In install fail, do nothing.
				if (this.lightroomPluginInstaller.IsLightroomPluginInstalled)
				{
					this.SaveAndClose();
				}
			}
		}

		private void SaveAndClose()
		{
			// Settings are written only after the close message has gone out, so handlers of that
			// message still see the old ExportSettings value.
			Messenger.Default.Send(new CloseWindowMessage(true), this);
			this.SaveExportSettings();
		}

		private void RestoreSelectedLightroom()
		{
			ApplicationViewModel selected = null;

			if (this.session.Application != null)
			{
				// The saved application is matched to a discovered one by file path only.
				selected = this.LightroomApplications.FirstOrDefault(x => x.FileName == this.session.Application.FileName);
			}

			// Falls back to the newest installation, or to null when none was discovered.
			this.SelectedLightroom = selected ?? this.LightroomApplications.FirstOrDefault();
		}

		private void SaveExportSettings()
		{
			// FileOutputSettings is passed as a known type, the same one LightroomSessionFactory
			// uses to read this string back.
			Settings.Default.ExportSettings = SerializationHelper.Serialize(this.session, new[] { typeof(FileOutputSettings) });
			Settings.Default.Save();
		}

		#endregion
	}
}
