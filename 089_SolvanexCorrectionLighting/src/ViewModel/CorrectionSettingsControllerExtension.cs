namespace Solvanex.Correction.Lighting.ViewModel {
    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// The controller's SetValue as LightingV1ViewModel calls it (written for those calls): with
    /// useCoreEngine the change is notified, so the preview engine processes it; the controller
    /// raises its events on the caller's thread, so executeOnEngineThread asks nothing more.
    /// </summary>
    static class CorrectionSettingsControllerExtension {
        public static bool SetValue<TCorrection>(this CorrectionSettingsController controller, Expression<Func<TCorrection, object>> property, object value, bool useCoreEngine, bool executeOnEngineThread)
            where TCorrection : PelveNex.CorrectionEngine.Settings.Interfaces.IBaseCorrection {
            return controller.SetValue(property, value, useCoreEngine);
        }
    }
}
