using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Activation.Interfaces;

using PelveNex.Extensibility;

namespace Solvanex.Correction.Perspective.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class OctaPointsFeature : IOctaPointsFeature
    {
        #region Fields

        private readonly IViewPoint2Feature viewPoint2Feature;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of the OctaPointsFeature class.
        /// </summary>
        /// <param name="viewPoint2Feature">The ViewPoint2 feature.</param>
        [ImportingConstructor]
        internal OctaPointsFeature(IViewPoint2Feature viewPoint2Feature)
        {
            if (viewPoint2Feature == null)
            {
                // The constructor subscribes to this dependency's Reloaded event, so a null is
                // rejected up front.
                throw new ArgumentNullException("viewPoint2Feature");
            }
            this.viewPoint2Feature = viewPoint2Feature;
            // Reloading the ViewPoint2 licence is the only source of IsActivatedChanged.
            this.viewPoint2Feature.Reloaded += OnViewPoint2FeatureReloaded;
        }

        #endregion

        #region Implementation of IOctaPointsFeature

        /// <summary>
        /// Occurs when the IsActivated state change.
        /// </summary>
        public event Action IsActivatedChanged;

        /// <summary>
        /// Gets a value indicating whether the feature is activated or not.
        /// </summary>
        public bool IsActivated
        {
            // This is evaluated on every read, so it always reflects the current licence validity.
            get { return viewPoint2Feature.IsValid; }
        }

        #endregion

        private void OnViewPoint2FeatureReloaded(IFeature feature)
        {
            RaiseIsActivatedChanged();
        }

        private void RaiseIsActivatedChanged()
        {
            // A local copy keeps the null check and the call on the same delegate, even if a
            // handler unsubscribes in between.
            var handler = IsActivatedChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
