using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using LandeZaActivation;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColorRenderingRestriction"/> class.
    /// </summary>
    public class ColorRenderingRestriction : RestrictionBase<ColorRenderingRestriction>, IColorRenderingRestriction
    {
        /// <summary>
        /// Resolves the activation service through the service locator. The base constructor
        /// rejects any implementation other than ActivationService and subscribes to its reload
        /// events, so a reload blocks every member below until it completes.
        /// </summary>
        public ColorRenderingRestriction() : base(Services.Helper.ServiceLocator().GetModule<IActivationService>())
        {
        }

        /// <summary>
        /// The property only returns the Black And White allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Black And White lists</value>
        public IEnumerable<string> AllBlackAndWhiteFilmColorRenderings
        {
            // This list and the four category lists that follow are each fetched through the same
            // wait. Two consecutive reads can still come from different models if a reload happens
            // between them.
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllBlackAndWhiteFilmColorRenderings); }
        }

        /// <summary>
        /// The property only returns the Cross Processed allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Cross Processed lists</value>
        public IEnumerable<string> AllCrossProcessedFilmColorRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllCrossProcessedFilmColorRenderings); }
        }

        /// <summary>
        /// The property only returns the Negative Film allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Negative Film lists</value>
        public IEnumerable<string> AllNegativeFilmColorRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllNegativeFilmColorRenderings); }
        }

        /// <summary>
        /// The property only returns the Positive Film allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Positive film lists</value>
        public IEnumerable<string> AllPositiveFilmColorRenderings
        {
            // Like the other category lists, only getting the sequence waits for a reload, not
            // enumerating it.
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllPositiveFilmColorRenderings); }
        }

        /// <summary>
        /// The property only returns the CameraBody allowed filters (not undef).
        /// </summary>
        /// <value>The allowed CameraBody lists</value>
        public IEnumerable<string> AllCameraBodyColorRenderings
        {
            // Camera body renderings are a separate list from the four film categories above. Keep
            // them apart when adding a category.
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllCameraBodyColorRenderings); }
        }

        /// <summary>
        /// The property only returns the ICC Profile allowed filters (not undef).
        /// </summary>
        /// <value>The allowed ICC Profile lists</value>
        public IEnumerable<string> AllICCProfileColorRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllICCProfileColorRenderings); }
        }

        /// <summary>
        /// The property only returns the Original allowed filters (not undef).
        /// </summary>
        /// <value>The allowed Original lists</value>
        public IEnumerable<string> AllOriginalColorRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllOriginalColorRenderings); }
        }

        /// <summary>
        /// The property only returns the allowed filters (not undef).
        /// </summary>
        /// <value>The allowed filters</value>
        public IEnumerable<string> AllowedRgbColorRenderings
        {
            // Allowed RGB renderings are exposed separately from the RAW list below. A rendering's
            // kind is checked with IsRGBColorRendering or IsRawColorRendering.
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllowedRgbColorRenderings); }
        }

        /// <summary>
        /// The property returns only the allowed filters (not undef).
        /// </summary>
        /// <value>The allowed filters</value>
        public IEnumerable<string> AllowedRawColorRenderings
        {
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllowedRawColorRenderings); }
        }

        /// <summary>
        /// The property only returns returns the allowed filters (not undef).
        /// </summary>
        /// <value>The allowed filters</value>
        public IEnumerable<string> AllColorRenderings
        {
            // This is the complete list, unlike the Allowed lists. Callers that need only the
            // permitted entries should use AllowedRgbColorRenderings or AllowedRawColorRenderings.
            get { return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.AllColorRenderings); }
        }

        /// <summary>
        /// Determines whether it the filter is allowed.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if filter is allowed; otherwise, <c>false</c>.
        /// </returns>
        public bool IsColorRenderingAllowed(string filterName)
        {
            // Answers whether the current activation permits the rendering. That is separate from
            // its kind, which IsRawColorRendering and IsRGBColorRendering report.
            return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.IsColorRenderingAllowed(filterName));
        }

        /// <summary>
        /// Determines whether the specified filter is a RAW color rendering filter
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        /// <returns>
        ///   <c>true</c> if the specified filter is a RAW color rendering filter; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRawColorRendering(string filterName)
        {
            // Classifies the rendering as RAW and waits for any reload in progress before
            // answering.
            return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.IsRawColorRendering(filterName));
        }

        /// <summary>
        /// Determines whether the specified filter is a RGB color rendering filter
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        /// <returns>
        ///   <c>true</c> if the specified filter is a RGB color rendering filter; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRGBColorRendering(string filterName)
        {
            // Classifies the rendering as RGB, behind the same reload wait as the RAW check.
            return GetRestrictionData(() => LandeZaActivation.ColorRenderingRestriction.Instance.IsRGBColorRendering(filterName));
        }
    }
}
