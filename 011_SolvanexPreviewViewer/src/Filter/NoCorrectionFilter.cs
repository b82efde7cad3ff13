/*
 * Provides a correction filter whose internal override filter switches off every
 * correction-activation parameter in the service's no-correction settings. The internal filter is
 * created and configured in the constructor and exposed through CorrectionFilter, and Clone
 * repeats that construction.
 */
namespace Solvanex.Preview.Viewer.Filter
{
    using System;
    using System.Linq;

    using LandeZa.OpticsPro.Interfaces.Preview;

    using PelveNex.CorrectionEngine.Filter;
    using PelveNex.CorrectionEngine.Interfaces.Filter;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensions;

    using PostSharp.Patterns.Contracts;

    /// <summary>
    /// A no correction filter used in DOP.
    /// </summary>
    public class NoCorrectionFilter : ICorrectionFilter, ICloneable
    {
        private readonly ICorrectionSettingsService correctionSettingsService;
        private readonly Func<IOverrideFilter> filterFactory;

        private readonly IOverrideFilter internalFilter;

        /// <summary>
        /// The public constructor always supplies a new OverrideFilter, while the internal one
        /// accepts any IOverrideFilter factory.
        /// </summary>
        public NoCorrectionFilter(ICorrectionSettingsService correctionSettingsService) : this(correctionSettingsService, () => new OverrideFilter())
        {
        }

        internal NoCorrectionFilter([NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] Func<IOverrideFilter> filterFactory)
        {
            this.correctionSettingsService = correctionSettingsService;
            this.filterFactory = filterFactory;
            this.internalFilter = this.filterFactory();
            this.SetupInternalFilter();
        }

        public object CorrectionFilter => this.internalFilter;

        public string Name => "NoCorrectionFilter";

        /// <summary>
        /// Clone the NoCorrectionFilter.
        /// </summary>
        /// <returns>A new instance of NoCorrectionFilter.</returns>
        public object Clone()
        {
            // The clone shares the settings service and factory but asks the factory for its own
            // internal filter and configures it again.
            return new NoCorrectionFilter(this.correctionSettingsService, this.filterFactory);
        }

        private void SetupInternalFilter()
        {
            var correctionParam = this.correctionSettingsService.GetParameters(this.correctionSettingsService.NoCorrectionSettings).GetCorrection();
            // Only parameters flagged IsCorrectionActivation are touched, and each gets an
            // override of false under its AppKitKey.
            correctionParam.Where(x => x.IsCorrectionActivation).ForEach(x => this.internalFilter.SetOverride(x.AppKitKey, false));
        }
    }
}
