using System;
using System.ComponentModel.Composition;
using Solvanex.Analytics.Attributes;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// OpticsPro Elite restriction feature. This feature is activated when OpticsPro elite edition is activated
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class OpticsProEliteFeature : IOpticsProEliteFeature
    {
        /// <summary>
        /// The only source for IsActivated. This class keeps no edition state of its own.
        /// </summary>
        private readonly IOpticsProFeature opticsProFeature;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpticsProEliteFeature"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><c>opticsProFeature</c> is <c>null</c></exception>
        [ImportingConstructor]
        public OpticsProEliteFeature(IOpticsProFeature opticsProFeature)
        {
            // Checked before anything else, so a null feature never reaches RegisterEvents.
            if (opticsProFeature == null) {
                throw new ArgumentNullException("opticsProFeature");
            }

            this.opticsProFeature = opticsProFeature;
            // Shared creation policy means one instance per container, so this subscription is
            // made only once.
            RegisterEvents();
        }

        [ModuleEvent("{9065ED7E-4344-4012-B5C2-16201957AE3D}")]
        public event Action IsActivatedChanged;

        /// <summary>
        /// Returns true when OpticsPro Elite feature in activated or demo state
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // Demo mode counts as activated whatever the edition is, so a demo user sees Elite
                // behaviour.
                return opticsProFeature.IsDemo || opticsProFeature.Edition == Edition.Elite;
            }
        }

        private void RegisterEvents()
        {
            // A reload of the feature is the only point where demo state or edition can change, so
            // it is the only trigger for IsActivatedChanged.
            opticsProFeature.Reloaded += OnOpticsProFeatureReloaded;
        }

        private void OnOpticsProFeatureReloaded(IFeature feature)
        {
            RaiseIsActivatedChanged();
        }

        private void RaiseIsActivatedChanged()
        {
            if (IsActivatedChanged != null) {
                IsActivatedChanged.Invoke();
            }
        }
    }
}
