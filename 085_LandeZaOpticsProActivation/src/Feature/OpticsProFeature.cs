/*
 * Holds the common base for OpticsPro product features and the standard OpticsPro feature itself.
 * Name and version come from a product description module fetched once in the static constructor,
 * and the edition comes from the activation data. Each subclass claims its own activation codes
 * through IsActivationCodePrefixValid.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZaActivation;
using LandeZa.OpticsPro.Activation.UI;

namespace LandeZa.OpticsPro.Activation.Feature
{
    internal abstract class OpticsProFeatureBase : FeatureBase<ActivationUI>, ITestableFeature, IActivableFeature
    {
        protected static readonly IDopProductDescription ProductDescription;

        /// <summary>
        /// Any failure of the lookup is swallowed and leaves ProductDescription null; in that case
        /// FeatureDisplayNameAndVersion returns the literal "OpticsPro".
        /// </summary>
        static OpticsProFeatureBase()
        {
            try
            {
                ProductDescription = Services.Helper.ServiceLocator().GetModule<IDopProductDescription>();
            }
            catch
            {
             
            }
        }

        /// <summary>
        /// The importing constructor binds the feature to the OpticsProActivation singleton; the
        /// internal overload lets another IOpticsProActivation be supplied.
        /// </summary>
        [ImportingConstructor]
        public OpticsProFeatureBase(IActivationService activationService)
            : this(OpticsProActivation.Instance, activationService)
        {
        }

        internal OpticsProFeatureBase(IOpticsProActivation activation, IActivationService activationService)
            : base(activation, activationService)
        {
        }

        public static string FeatureDisplayNameAndVersion
        {
            get
            {
                return ProductDescription != null ? ProductDescription.ProductNameAndMajorVersion : "OpticsPro";
            }
        }

        public override string DisplayName
        {
            get
            {
                return ProductDescription.ProductName;
            }
        }

        public override string DisplayVersion
        {
            get
            {
                return ProductDescription.ProductMajorVersion;
            }
        }

        public override Version Version
        {
            get
            {
                return ProductDescription.ProductVersion; 
            }
        }

        /// <summary>
        /// Elite is checked before Essential, so activation data reporting both gives Elite; if
        /// neither flag is set, the result is None.
        /// </summary>
        public Interfaces.Edition Edition
        {
            get
            {
                if (GetActivationData((a => ((IOpticsProActivation)a).IsElite), false))
                {
                    return Interfaces.Edition.Elite;
                }

                if (GetActivationData((a => ((IOpticsProActivation)a).IsEssential), false))
                {
                    return Interfaces.Edition.Essential;
                }

                return Interfaces.Edition.None;
            }
        }

        public abstract bool IsActivationCodePrefixValid(string activationCode);
    }

    /// <summary>
    /// Exported as OpticsProFeature under ITestableFeature, which is the contract
    /// OpticsProAllFeature imports for its standard member.
    /// </summary>
    [ExportModuleType("OpticsProFeature", typeof(ITestableFeature))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class OpticsProFeature : OpticsProFeatureBase
    {
        [ImportingConstructor]
        public OpticsProFeature(IActivationService activationService)
            : base(activationService)
        {
        }

        public OpticsProFeature(IOpticsProActivation activation, IActivationService activationService)
            : base(activation, activationService)
        {
        }

        public override bool IsActivationCodePrefixValid(string activationCode)
        {

            string product = GetProductCode(activationCode);
            int version = GetProductVersion(activationCode);

            // Because && binds tighter than ||, an empty or null code is accepted outright. Any
            // other code must not start with "0073", the prefix OpticsProVPBundleFeature claims,
            // its product code must be "00", and its version must equal the product major version
            // minus 4: with ProductVersion 9.x, only version 5 passes.
            return string.IsNullOrEmpty(activationCode) || !activationCode.StartsWith("0073") && product == "00" && version == OpticsProFeatureBase.ProductDescription.ProductVersion.Major - 4;
        }
    }
}
