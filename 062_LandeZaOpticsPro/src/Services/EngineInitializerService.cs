/*
 * Initializes the correction engine from the configured settings, then keeps its OpenCL and GPU
 * switches in step with the acceleration preferences. Its ServiceInitOrder of 30 is higher than
 * the 20 of OpenCLCacheCopyService.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preferences;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Services
{
    [ServiceInitOrder(30), PartCreationPolicy(CreationPolicy.Shared)]
    internal class EngineInitializerService : IService
    {
        private readonly ICorrectionEngineConfiguration correctionEngineConfiguration;
        private readonly IAccelerationSettings accelerationSettings;

        [ImportingConstructor]
        public EngineInitializerService([NotNull] ICorrectionEngineConfiguration engineConfiguration, [NotNull] IAccelerationSettings accelerationSettings)
        {
            correctionEngineConfiguration = engineConfiguration;
            this.accelerationSettings = accelerationSettings;
        }

        public void InitService()
        {
            // The cast requires the configuration to hold a CorrectionEngineSettings instance; any
            // other type throws InvalidCastException and aborts InitService.
            EngineInitializer.Instance.Initialize((CorrectionEngineSettings)correctionEngineConfiguration.CorrectionEngineSettings);

            RegisterEvents();
            // Applied once after subscribing so the engine starts with the current preferences;
            // later changes arrive through the two events.
            SetAccelerationSettings(accelerationSettings);
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Removes the handlers added in InitService so that preference changes stop reaching
            // the engine.
            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            accelerationSettings.GpuAccelerationChanged += SetAccelerationSettings;
            accelerationSettings.OpenCLAccelerationChanged += SetAccelerationSettings;
        }

        private void UnregisterEvents()
        {
            accelerationSettings.GpuAccelerationChanged -= SetAccelerationSettings;
            accelerationSettings.OpenCLAccelerationChanged -= SetAccelerationSettings;
        }

        /// <summary>
        /// Both flags are rewritten whichever event fired, so each change resyncs OpenCL and GPU
        /// together.
        /// </summary>
        private void SetAccelerationSettings(IAccelerationSettings settings)
        {
            EngineInitializer.Instance.EngineSettings.OpenClEnabled = settings.PrefsOpenCLAcceleration;
            EngineInitializer.Instance.EngineSettings.GpuEnabled = settings.PrefsGPUAcceleration;
        }
    }
}
