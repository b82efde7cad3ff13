using System;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
	/// <summary>
	/// Output settings view model.
	/// </summary>
	public class OutputSettingsManagerViewModel : PreferencesViewModel, IOutputSettingsManagerViewModel
	{
		private readonly IDopOutputSettingsManager outputSettingsManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutputSettingsManagerViewModel"/> class.
		/// </summary>
		/// <param name="outputSettingsManager">The output settings manager.</param>
		/// <exception cref="System.ArgumentNullException">outputSettingsManager</exception>
		public OutputSettingsManagerViewModel(IDopOutputSettingsManager outputSettingsManager)
		{
			if (outputSettingsManager == null)
				throw new ArgumentNullException(nameof(outputSettingsManager));

			this.outputSettingsManager = outputSettingsManager;
		}

		/// <summary>
		/// Auto keep Xmp for export sidecar.
		/// </summary>
		public bool PrefsPreserveXmpSidecar
		{
			get
			{
				return this.OutputSettingsManager.PrefsPreserveXmpSidecar;
			}
			set
			{
				// Writes straight to the manager, which is why Save has nothing to do here.
				this.OutputSettingsManager.PrefsPreserveXmpSidecar = value;
				RaisePropertyChanged(() => PrefsPreserveXmpSidecar);
			}
		}

		/// <summary>
		/// Accessor to output settings manager.
		/// </summary>
		protected IDopOutputSettingsManager OutputSettingsManager
		{
			get { return this.outputSettingsManager; }
		}

		/// <summary>
		/// Overrides the save base method.
		/// </summary>
		public override void Save()
		{
		}
	}
}
