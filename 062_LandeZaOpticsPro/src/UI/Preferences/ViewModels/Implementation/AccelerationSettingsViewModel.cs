using System;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Initialization;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
	/// <summary>
	/// Acceleration settings view model.
	/// </summary>
	public class AccelerationSettingsViewModel : PreferencesViewModel, IAccelerationSettingsViewModel
	{
		private readonly IAccelerationSettings accelerationSettings;
		private readonly IEngineInitializer engineInitializer;

		/// <summary>
		/// Initializes a new instance of the <see cref="AccelerationSettingsViewModel" /> class.
		/// </summary>
		/// <param name="accelerationSettings">The acceleration settings.</param>
		/// <param name="engineInitializer">The CE initializer.</param>
		/// <exception cref="System.ArgumentNullException">
		/// accelerationSettings
		/// or
		/// engineInitializer
		/// </exception>
		public AccelerationSettingsViewModel(IAccelerationSettings accelerationSettings, IEngineInitializer engineInitializer)
		{
			if (accelerationSettings == null)
				throw new ArgumentNullException(nameof(accelerationSettings));
			if (engineInitializer == null)
				throw new ArgumentNullException(nameof(engineInitializer));

			this.accelerationSettings = accelerationSettings;
			this.engineInitializer = engineInitializer;
		}

		/// <summary>
		/// Gets or sets a value indicating whether to acceleration by GPU.
		/// </summary>
		/// <value><c>true</c> if acceleration by GPU... <c>false</c></value>
		public bool PrefsGPUAcceleration
		{
			get { return AccelerationSettings.PrefsGPUAcceleration; }
			set
			{
				AccelerationSettings.PrefsGPUAcceleration = value;
				RaisePropertyChanged(() => PrefsGPUAcceleration);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to acceleration by OpenCl.
		/// </summary>
		/// <value><c>true</c> if acceleration by OpenCl... <c>false</c></value>
		public bool PrefsOpenCLAcceleration
		{
			// Reads true when forced, even if OpenCL is unavailable or switched off; the setter
			// still stores the user's choice.
			get { return (OpenClAvailable && AccelerationSettings.PrefsOpenCLAcceleration) || PrefsForceOpenCLAcceleration; }
			set
			{
				AccelerationSettings.PrefsOpenCLAcceleration = value;
				RaisePropertyChanged(() => PrefsOpenCLAcceleration);
				// The warning depends on this value, so it must be refreshed with it.
				RaisePropertyChanged(() => ShowOpenClSlowerWarning);
			}
		}

		/// <summary>
		/// Gets a value indicating whether to force acceleration by OpenCl.
		/// </summary>
		public bool PrefsForceOpenCLAcceleration => AccelerationSettings.PrefsForceOpenCLAcceleration;

		/// <summary>
		/// Determines if OpenCl is available on machine.
		/// </summary>
		public bool OpenClAvailable => EngineInitializer.EngineSettings.OpenClAvailable;

		/// <summary>
		/// Determines if OpenCL is recommended on the machine.
		/// </summary>
		public bool OpenClRecommended => EngineInitializer.EngineSettings.OpenClRecommended;

		/// <summary>
		/// Determines if a OpenCl slower warning needs to be displayed
		/// </summary>
		public bool ShowOpenClSlowerWarning => PrefsOpenCLAcceleration && !OpenClRecommended;


		/// <summary>
		/// Gets a value indicating whether gpu acceleration is available on machine.
		/// </summary>
		/// <value><c>true</c> if GPU acceleration is available on machine; otherwise, <c>false</c></value>
		public bool GpuAvailable => accelerationSettings.GPUAccelerationAvailable;


		/// <summary>
		/// Gets the acceleration settings.
		/// </summary>
		/// <value>The acceleration settings.</value>
		protected IAccelerationSettings AccelerationSettings => accelerationSettings;

		/// <summary>
		/// Gets the engine initializer.
		/// </summary>
		/// <value>The engine initializer.</value>
		protected IEngineInitializer EngineInitializer => engineInitializer;


		/// <summary>
		/// Save preference page.
		/// </summary>
		public override void Save()
		{
			// Only the acceleration store is saved; the engine initializer is used for reading
			// only.
			AccelerationSettings.Save();
		}
	}
}
