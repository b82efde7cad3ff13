/*
 * Presents the FilmPack product as one shared, exported feature on top of FeatureBase, giving its
 * display name, a fixed version of 1.0 and the rule that decides which activation codes belong to
 * it. That rule splits a code with GetProductCode and GetProductVersion and accepts it only when
 * both parts match.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Activation.UI;
using System;
using System.ComponentModel.Composition;
using Solvanex.Analytics.Attributes;
using PelveNex.Extensibility.Attributes;
using LandeZaActivation;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Activation.Feature
{
    /// <summary>
    ///     LandeZa FilmPack 1 Feature
    /// </summary>
    [ExportModuleType("FilmPack1Feature", typeof(IFilmPackFeature))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AnalyticsObject]
    internal sealed class FilmPack1Feature : FeatureBase<ActivationUI>, IFilmPackFeature
    {
        /// <summary>
        /// Used by composition; binds the feature to the shared FilmPack1Activation instance.
        /// </summary>
        [ImportingConstructor]
        public FilmPack1Feature(IActivationService activationService) :
            base(FilmPack1Activation.Instance, activationService)
        {
        }

        /// <summary>
        /// Lets internal callers pass their own activation object instead of the shared instance.
        /// </summary>
        internal FilmPack1Feature(FilmPack1Activation filmPack1Activation, IActivationService activationService) :
            base(filmPack1Activation, activationService)
        {
        }

        public override string DisplayName => Resources.LandeZaFilmPackDisplayName;

        public override Version Version => new Version(1, 0);

        public bool CanUpgrade { get; } = false;

        /// <summary>
        ///     Check if LandeZa FilmPack activation code format is valid
        /// </summary>
        /// <param name="activationCode">Code to check</param>
        /// <returns>True if the activation code format is valid</returns>
        public bool IsActivationCodePrefixValid(string activationCode)
        {
            string productCode = GetProductCode(activationCode);
            int productVersion = GetProductVersion(activationCode);

            // Both parts must match: the FilmPack product code with version 0 or 1 is accepted,
            // while the same product code with version 2 is rejected.
            return productCode == Resources.FilmPackProductCode
                && (productVersion == 0 || productVersion == 1);
        }
    }
}
