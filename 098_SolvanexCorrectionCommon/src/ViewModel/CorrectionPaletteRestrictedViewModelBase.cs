/*
 * Extends a correction view model so it refreshes its restrictions when the activation service
 * reloads and once the settings controller is initialized. Both triggers queue
 * InternalUpdateRestriction through the dispatcher helper. That method calls the subclass's
 * UpdateRestriction only while the service reports it is initialized, so a reload before
 * initialization does nothing. Cleanup releases the subscription taken in the constructor.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Interfaces;

namespace Solvanex.Correction.Common.ViewModel
{
    /// <summary>
    /// A view model that supports the enabling and the availability of a correction.
    /// </summary>
    /// <typeparam name="TCorrection">The type of the correction bound with the view</typeparam>
    public abstract class CorrectionPaletteRestrictedViewModelBase<TCorrection> : CorrectionPaletteViewModelBase<TCorrection> where TCorrection : IBaseCorrection
    {
        private readonly IActivationService activationService;
        private readonly IDispatcherHelper dispatcherHelper;

        protected CorrectionPaletteRestrictedViewModelBase(IActivationService activationService, IDispatcherHelper dispatcherHelper)
        {
            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }
            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException("dispatcherHelper");
            }

            this.activationService = activationService;
            this.dispatcherHelper = dispatcherHelper;

            // Through this handler the service holds a reference to the model until Cleanup
            // removes it, so a model that is never cleaned up stays reachable and keeps reacting
            // to reloads.
            this.activationService.Reloaded += ActivationReloaded;
        }

        public override void Cleanup()
        {
            base.Cleanup();
            activationService.Reloaded -= ActivationReloaded;
        }

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            // Forces a refresh for the new controller without waiting for the next reload.
            ActivationReloaded();
        }

        private void ActivationReloaded()
        {
            // Queued rather than run inline, so UpdateRestriction runs later through the
            // dispatcher, not on the thread raising Reloaded or calling ControllerInitialized.
            dispatcherHelper.DispatchAsync(InternalUpdateRestriction, System.Windows.Threading.DispatcherPriority.Normal, true);
        }

        private void InternalUpdateRestriction()
        {
            if (activationService.IsInitialized)
            {
                UpdateRestriction();
            }
        }

        /// <summary>
        /// Subclasses decide what the restriction is; this base calls it only after the activation
        /// service is initialized.
        /// </summary>
        protected internal abstract void UpdateRestriction();
    }
}
