/*
 * Reports whether the filter correction is unlocked by checking the film pack features imported
 * through MEF.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Filter.Feature
{
    /// <summary>
    /// FilterFeature
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilterFeature : IFilterFeature
    {
        private readonly IEnumerable<IFilmPackFeature> features;

        [ImportingConstructor]
        internal FilterFeature([ImportMany] IEnumerable<IFilmPackFeature> features)
        {
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }
            this.features = features;
        }

        public event Action IsActivatedChanged;

        public bool IsActivated
        {
            get
            { 
                // True when at least one imported feature is valid and has major version 2 or
                // higher. For example, a valid 1.x feature alone gives false, and an empty import
                // gives false.
                return features.Any(f => f.IsValid && f.Version.Major >= 2);
            }
        }
    }
}
