using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using LandeZaActivation;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorModeStyleRestriction"/> class.
    /// </summary>
    public class ColorModeStyleRestriction : RestrictionBase<ColorModeStyleRestriction>, IColorModeStyleRestriction
    {
        /// <summary>
        /// Same wiring as the other restrictions: the service is resolved here, and it must be the
        /// concrete ActivationService or the base throws.
        /// </summary>
        public ColorModeStyleRestriction() : base(Services.Helper.ServiceLocator().GetModule<IActivationService>())
        {
        }

        /// <summary>
        /// The property returns only the allowed filters (not undef).
        /// </summary>
        /// <value>The allowed filters</value>
        public IEnumerable<string> AllowedColorModes
        {
            // Only fetching the sequence waits for a reload. Enumerating it happens after the wait
            // has been released.
            get { return GetRestrictionData(() => LandeZaActivation.ColorModeStyleRestriction.Instance.AllowedColorModes); }
        }

        /// <summary>
        /// The property only  returns all filters (not undef).
        /// </summary>        
        public IEnumerable<string> AllColorModes
        {
            get { return GetRestrictionData(() => LandeZaActivation.ColorModeStyleRestriction.Instance.AllColorModes); }
        }

        /// <summary>
        /// Determines whether it the filter is allowed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if filter is allowed; otherwise, <c>false</c>.
        /// </returns>
        public bool IsColorModeAllowed(string colorModeName)
        {
            // Blocks while activation is reloading, so a name is never checked against a
            // half-loaded model.
            return GetRestrictionData(() => LandeZaActivation.ColorModeStyleRestriction.Instance.IsColorModeAllowed(colorModeName));
        }
    }
}
