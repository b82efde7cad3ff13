using System;
using System.Diagnostics;
using PelveNex.CorrectionEngine.Filter;
using PelveNex.CorrectionEngine.Interfaces.Filter;
using PelveNex.CorrectionEngine.Settings.Attributes;
using LandeZa.OpticsPro.Interfaces.Preview;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise
{
    /// <summary>
    /// Preview filter that applies/override correction properties
    /// </summary>
    [DebuggerDisplay("Prime={enablePrime}, EIS/TNR={enableTNR}")]
    class DenoisePreviewCorrectionFilter : ICorrectionFilter, ICloneable
    {
        /// <summary>
        /// Factory used for cloning the filter object
        /// </summary>
        private readonly Func<IOverrideFilter> filterFactory;

        /// <summary>
        /// Filter object holding the correction overrides
        /// </summary>
        private readonly IOverrideFilter internalFilter;
        private readonly Boolean enablePrime;
        private readonly Boolean enableTNR;

        /// <summary>
        /// Public constructor
        /// </summary>
        public DenoisePreviewCorrectionFilter(Boolean enablePrime, Boolean enableTNR) : this(enablePrime,enableTNR, () => new OverrideFilter())
        {
            
        }

        /// <summary>
        /// Internal constructor with all parameters
        /// </summary>
        /// <param name="enablePrime"></param>
        /// <param name="enableTNR"></param>
        /// <param name="filterFactory"></param>
        internal DenoisePreviewCorrectionFilter(Boolean enablePrime,Boolean enableTNR,[NotNull] Func<IOverrideFilter> filterFactory)
        {
            this.enablePrime = enablePrime;
            this.enableTNR = enableTNR;
            this.filterFactory = filterFactory;
            // Each filter instance gets its own override object from the factory, so clones never
            // share overrides.
            this.internalFilter = this.filterFactory();
            // The removal method is always overridden: Prime when enablePrime is true, otherwise
            // Standard.
            internalFilter.SetOverride("NoiseRemovalMethod", AppKitEnumAttribute.GetValue(enablePrime ? NoiseRemovalMethod.Prime : NoiseRemovalMethod.High));
            // TNR and EIS overrides are set only when enabled; when false the keys are left unset
            // rather than forced off.
            if (enableTNR)
            {
                internalFilter.SetOverride("TNRActive", enableTNR);
                // EIS follows the same flag as TNR, so both turn on together.
                internalFilter.SetOverride("EISActive", enableTNR);
            }
        }

        /// <summary>
        /// Filter object passed to the rendering pipeline
        /// </summary>
        public Object CorrectionFilter
        {
            // Returns the override object itself, so the pipeline sees overrides set in the
            // constructor.
            get { return internalFilter; }
        }

        public String Name
        {
            get { return "DenoisePreviewCorrectionFilter"; }
        }

        public override string ToString()
        {
            return String.Format("{0}, Prime: {1}, EIS/TNR : {2}", Name, enablePrime,enableTNR);
        }

        /// <summary>
        /// Clones the current instance
        /// </summary>
        /// <returns>The cloned instance</returns>
        public Object Clone()
        {
            // Rebuilds through the constructor with the same factory, so the clone gets fresh,
            // identical overrides.
            return new DenoisePreviewCorrectionFilter(enablePrime, enableTNR, filterFactory);
        }
    }
}
