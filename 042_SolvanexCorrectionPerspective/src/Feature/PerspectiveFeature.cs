using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Activation.Interfaces;

using PelveNex.Extensibility;

namespace Solvanex.Correction.Perspective.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PerspectiveFeature : IPerspectiveFeature
    {
        #region Fields

        private readonly IActivableFeature viewPointAllFeature;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of the PerspectiveFeature class.
        /// </summary>
        /// <param name="viewPointAllFeature">The ViewPoint feature.</param>
        [ImportingConstructor]
        internal PerspectiveFeature([Import("ViewPointAllFeature")] IActivableFeature viewPointAllFeature)
        {
            if (viewPointAllFeature == null)
            {
                throw new ArgumentNullException("viewPointAllFeature");
            }
            this.viewPointAllFeature = viewPointAllFeature;
            // The event is raised only when the underlying feature reloads. A change in IsValid
            // without a reload raises nothing.
            this.viewPointAllFeature.Reloaded += OnViewPointAllFeatureReloaded;
        }

        #endregion

        #region Implementation of IPerspectiveFeature

        /// <summary>
        /// Occurs when the IsActivated state change.
        /// </summary>
        public event Action IsActivatedChanged;

        /// <summary>
        /// Gets a value indicating whether the feature is activated or not.
        /// </summary>
        public bool IsActivated
        {
            // Read live from the imported feature. The value is not cached.
            get { return viewPointAllFeature.IsValid; }
        }

        #endregion

        private void OnViewPointAllFeatureReloaded(IFeature feature)
        {
            RaiseIsActivatedChanged();
        }

        private void RaiseIsActivatedChanged()
        {
            // A local copy keeps the null check and the call on the same delegate.
            var handler = IsActivatedChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
