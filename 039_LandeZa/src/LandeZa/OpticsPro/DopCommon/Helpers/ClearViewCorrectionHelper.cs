namespace LandeZa.OpticsPro.DopCommon.Helpers
{
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Helpers;

    /// <summary>
    /// The ClearView helper module (export analytics): ClearView is the haze removal correction,
    /// whose settings are HazeRemovalActive and DehazingValue (see the settings upgrade to
    /// version 10). It is active when its active flag is set.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ClearViewCorrectionHelper : IClearViewCorrectionHelper
    {
        private const string ActiveKey = "HazeRemovalActive";

        /// <summary>
        /// Null settings, or settings without the flag, give false.
        /// </summary>
        public bool IsCorrectionActive(ICorrectionSettings settings)
        {
            object active;
            return settings != null && settings.TryGetValue(ActiveKey, out active) && active is bool && (bool)active;
        }
    }
}
