using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.UI.Preferences.Interfaces;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
	/// <summary>
	/// FilmStrip view model.
	/// </summary>
	public class FilmStripPrefsTabViewModel : PreferencesViewModel, IFilmStripPrefsTabViewModel
	{
		private readonly IUISettingsViewModel uiSettings;
		private readonly IThumbnailSettingsViewModel thumbnailSettings;
		private readonly IIccHelperService iccService;
		private readonly List<IDopIccProfile> iccs = new List<IDopIccProfile>();

		/// <summary>
		/// Initializes a new instance of the <see cref="FilmStripPrefsTabViewModel" /> class.
		/// </summary>
		/// <param name="uiSettings">The UI settings.</param>
		/// <param name="thumbnailSettings">The thumbnail settings.</param>
		/// <param name="iccService">The icc service.</param>
		/// <exception cref="System.ArgumentNullException">
		/// uiSettings
		/// or
		/// thumbnailSettings
		/// or
		/// iccService
		/// </exception>
		public FilmStripPrefsTabViewModel(IUISettingsViewModel uiSettings, IThumbnailSettingsViewModel thumbnailSettings, IIccHelperService iccService)
		{
			if (uiSettings == null) throw new ArgumentNullException(nameof(uiSettings));
			if (thumbnailSettings == null) throw new ArgumentNullException(nameof(thumbnailSettings));
			if (iccService == null)
				throw new ArgumentNullException(nameof(iccService));

			this.uiSettings = uiSettings;
			this.thumbnailSettings = thumbnailSettings;
			this.iccService = iccService;

			string iccHeader;
			// The header is picked once here, so a change in profile validity is not shown until
			// the view model is rebuilt.
			if (!CheckDisplayIccProfile())
				iccHeader = Properties.Resources.Preferences_General_Invalid_ICC_Profile;
			else
				iccHeader = Properties.Resources.Preferences_General_ICC_Profile;

			// Display comes first, followed by sRGB and ARGB; the list is fixed once built.
			this.iccs.Add(new DopIccProfile(ImageIccProfile.Custom, iccHeader));
			this.iccs.Add(new DopIccProfile(ImageIccProfile.sRGB, Properties.Resources.Preferences_General_ICC_sRGB));
			this.iccs.Add(new DopIccProfile(ImageIccProfile.AdobeRGB, Properties.Resources.Preferences_General_ICC_ARGB));
		}

		/// <summary>
		/// Gets the UI settings.
		/// </summary>
		/// <value>The UI settings.</value>
		public IUISettingsViewModel UISettings
		{
			get { return uiSettings; }
		}

		/// <summary>
		/// Gets the thumbnail settings.
		/// </summary>
		/// <value>The thumbnail settings.</value>
		public IThumbnailSettingsViewModel ThumbnailSettings
		{
			get { return thumbnailSettings; }
		}


		/// <summary>Gets or sets the type of the display profile.</summary>
		/// <value>The type of the display profile.</value>
		public ImageIccProfile CurrentDisplayIcc
		{
			get { return IccService.CurrentDisplayIcc; }
			set
			{
				// Written straight to the ICC service, so it is not deferred until Save.
				IccService.CurrentDisplayIcc = value;
				RaisePropertyChanged(() => CurrentDisplayIcc);
			}
		}

		/// <summary>
		/// Gets the ICCs profiles.
		/// </summary>
		/// <value>The ICCs.</value>
		public IEnumerable<IDopIccProfile> Iccs
		{
			get { return this.iccs; }
		}

		/// <summary>
		/// Gets the icc service.
		/// </summary>
		/// <value>The icc service.</value>
		protected IIccHelperService IccService
		{
			get { return iccService; }
		}


		/// <summary>Checks the display icc profile.</summary>
		/// <returns>True if profile is valid.</returns>
		public bool CheckDisplayIccProfile()
		{
			return IccService.HasValidDisplayIccProfile;
		}


		/// <summary>Saves Settings.</summary>
		public override void Save()
		{
			// Saves the UI settings before the thumbnail settings; an exception in the first skips
			// the second.
			UISettings.Save();
			ThumbnailSettings.Save();
		}

		/// <summary>
		/// Cleanups this instance.
		/// </summary>
		public override void Cleanup()
		{
			// The casts give null for implementations that are not ViewModelBase, and the helper
			// skips those.
			Cleanup((UISettings as PelveNex.ViewModel.ViewModelBase));
			Cleanup((ThumbnailSettings as PelveNex.ViewModel.ViewModelBase));

			base.Cleanup();
		}
	}
}
