using System.Collections.Generic;
using System.ComponentModel.Design;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using LandeZaActivation;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorFilterRestriction"/> class.
    /// </summary>
    public class ColorFilterRestriction : RestrictionBase<ColorFilterRestriction>, IColorFilterRestriction
    {
        /// <summary>
        /// The base class subscribes to the activation service's reload events here. The service
        /// therefore keeps a reference to this instance for its lifetime.
        /// </summary>
        public ColorFilterRestriction() : base(Services.Helper.ServiceLocator().GetModule<IActivationService>())
        {
        }

        /// <summary>
        /// The property returns only the allowed filters (not undef).
        /// </summary>
        /// <value>The allowed filters</value>
        public IEnumerable<string> AllowedFilters
        {
            // The wait covers only fetching the sequence. Enumerating it later is not held back by
            // a reload that starts afterwards.
            get { return GetRestrictionData(() => LandeZaActivation.ColorFilterRestriction.Instance.AllowedFilters); }
        }

        /// <summary>
        /// The property only  returns all filters (not undef).
        /// </summary>        
        public IEnumerable<string> AllFilters
        {
            get { return GetRestrictionData(() => LandeZaActivation.ColorFilterRestriction.Instance.AllFilters); }
        }

        /// <summary>
        /// Determines whether it the filter is allowed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if filter is allowed; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFilterAllowed(string filterName)
        {
            // Blocks while activation is reloading and answers once the reload has finished.
            return GetRestrictionData(() => LandeZaActivation.ColorFilterRestriction.Instance.IsFilterAllowed(filterName));
        }
    }
}
