using System;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
    /// <summary>View model class for sidecar service preferences.</summary>
    public class SidecarServiceViewModel : PreferencesViewModel,  ISidecarServiceViewModel
	{
		private readonly ISidecarService sidecarService;


		/// <summary>Creates new instance of <see cref="SidecarServiceViewModel"/> that implements <see cref="PreferencesViewModel"/>.</summary>
		/// <param name="sidecarService">Sidecar service.</param>
		public SidecarServiceViewModel(ISidecarService sidecarService)
		{
			if (sidecarService == null) 
				throw new ArgumentNullException(nameof(sidecarService));

			this.sidecarService = sidecarService;
		}

		#region ISidecarServiceViewModel members

		/// <summary>Gets or sets a value indicating whether sidecar should be automatically opened.</summary>
		/// <value><c>true</c> if sidecar should be automatically opened; otherwise, <c>false</c>.</value>
		public bool AutoLoadSidecars
		{
			get
			{
				return SidecarService.AutoLoadSidecars;
			}
			set
			{
				// Assigned straight to the service, so the change takes effect before the dialog
				// is confirmed and is not undone on cancel.
				SidecarService.AutoLoadSidecars = value;
				RaisePropertyChanged(() => AutoLoadSidecars);
			}
		}

		/// <summary>Gets or sets a value indicating whether sidecar should be automatically saved.</summary>
		/// <value><c>true</c> if sidecar should be automatically saved; otherwise, <c>false</c>.</value>
		public bool AutoSaveSidecars
		{
			get
			{
				return SidecarService.AutoSaveSidecars;
			}
			set
			{
				SidecarService.AutoSaveSidecars = value;
				RaisePropertyChanged(() => AutoSaveSidecars);
			}
		}

		#endregion


		/// <summary>Gets the sidecar service.</summary>
		/// <value>The sidecar service.</value>
		protected ISidecarService SidecarService
		{
			get { return sidecarService; }
		}

		/// <summary>Saves Settings.</summary>
		public override void Save()
		{}
	}
}
