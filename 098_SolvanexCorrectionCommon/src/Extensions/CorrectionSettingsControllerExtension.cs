using System;
using System.Linq.Expressions;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Common.Extensions
{
    /// <summary>
    /// Value edits made by a preview tool on the item it is used on (the white balance picker of
    /// 070 sets and reverts the picked colour this way).
    /// </summary>
    public static class CorrectionSettingsControllerExtension
    {
        /// <summary>
        /// Sets the value like CorrectionSettingsController.SetValue. With isSwitchEditValueItem the
        /// edit belongs to the edited item alone: it is not propagated to the other selected items.
        /// </summary>
        public static bool SetValue<TCorrection>(this CorrectionSettingsController controller, Expression<Func<TCorrection, object>> property, object value, bool notify = true, bool isSwitchEditValueItem = false)
            where TCorrection : IBaseCorrection
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }

            return controller.SetValue(property, value, notify, !isSwitchEditValueItem);
        }
    }
}
