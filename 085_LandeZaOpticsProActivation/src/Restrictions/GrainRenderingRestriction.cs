using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using LandeZaActivation;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GrainRenderingRestriction"/> class.
    /// </summary>
    public class GrainRenderingRestriction : RestrictionBase<GrainRenderingRestriction>, IGrainRenderingRestriction
    {
        /// <summary>
        /// Resolves the activation service itself. Construction fails with ArgumentException if
        /// that service is not the concrete ActivationService, because only that type exposes the
        /// internal reload events.
        /// </summary>
        public GrainRenderingRestriction() : base(Services.Helper.ServiceLocator().GetModule<IActivationService>())
        {
        }

        /// <summary>
        /// Determines whether it the RawOnly/Film grain rendering is allowed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if Grain rendering is allowed; otherwise, <c>false</c>.
        /// </returns>
        public bool IsGrainRenderingAllowed(string filterName)
        {
            // Waits while activation is reloading, so a permission change made by that reload is
            // already visible here.
            return GetRestrictionData(() => LandeZaActivation.GrainRenderingRestriction.Instance.IsGrainRenderingAllowed(filterName));
        }

        /// <summary>
        /// The property only returns the Black And White allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Black And White lists</value>
        public IEnumerable<string> AllBlackAndWhiteFilmRenderings
        {
            // The four film category lists follow the same pattern. Each read waits for a reload,
            // but only while the sequence is being fetched.
            get { return GetRestrictionData(() => LandeZaActivation.GrainRenderingRestriction.Instance.AllBlackAndWhiteFilmRenderings); }
        }

        /// <summary>
        /// The property only returns the Cross Processed allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Cross Processed lists</value>
        public IEnumerable<string> AllCrossProcessedFilmRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.GrainRenderingRestriction.Instance.AllCrossProcessedFilmRenderings); }
        }

        /// <summary>
        /// The property only returns the Negative Film allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Negative Film lists</value>
        public IEnumerable<string> AllNegativeFilmRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.GrainRenderingRestriction.Instance.AllNegativeFilmRenderings); }
        }

        /// <summary>
        /// The property only returns the Positive Film allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Positive film lists</value>
        public IEnumerable<string> AllPositiveFilmRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.GrainRenderingRestriction.Instance.AllPositiveFilmRenderings); }
        }

        /// <summary>
        /// The property returns only the allowed filters (not undef).
        /// </summary>
        /// <value>The allowed filters</value>
        public IEnumerable<string> AllowedGrainRenderings
        {
            // Holds only the permitted renderings. AllGrainRenderings below returns the full set
            // regardless of activation.
            get { return GetRestrictionData(() => LandeZaActivation.GrainRenderingRestriction.Instance.AllowedGrainRenderings); }
        }

        /// <summary>
        /// The property only  returns returns the allowed filters (not undef).
        /// </summary>
        /// <value>The allowed filters</value>
        public IEnumerable<string> AllGrainRenderings
        {
            // The full set, independent of what the current activation allows. Compare against
            // AllowedGrainRenderings to find locked entries.
            get { return GetRestrictionData(() => LandeZaActivation.GrainRenderingRestriction.Instance.AllGrainRenderings); }
        }
    }
}
