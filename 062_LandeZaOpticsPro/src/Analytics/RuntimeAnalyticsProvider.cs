/*
 * Collects runtime facts about the product and host into one dictionary that lasts across calls:
 * version, language, OS, user id, .NET version and product edition. The internal constructor fills
 * the fixed values once. The public constructor, used for composition, passes in the default
 * language and .NET helpers and a freshly collected OSInfo. Product edition is not set by the
 * constructor. GetAnalytics fills it lazily while it is missing, and every feature Reloaded event
 * recomputes it. Every access to the dictionary locks on it, and GetAnalytics hands out a copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Solvanex.Analytics.Interfaces;
using Solvanex.Analytics.Log;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Helper;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Preferences;
using LandeZa.OpticsPro.Modules;
using PelveNex.Logger.Extension;
using PelveNex.SystemInfos;
using PelveNex.SystemInfos.Collectors;
using PelveNex.SystemInfos.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Analytics
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RuntimeAnalyticsProvider : ISynchronousAnalyticsProvider, IAnalyticsProvider
    {
        #region Constructors

        [ImportingConstructor]
        public RuntimeAnalyticsProvider(IDopProductDescription productDescription, IOpticsProFeature opticsProFeature, IUISettings uiSettings, IUserIdModule userId, AssembliesValidatorModule assembliesValidator)
            : this(productDescription, opticsProFeature, uiSettings, userId, assembliesValidator, LanguageHelper.Instance, DotNetFrameworkCollector.Instance, OSInfoCollector.GetOSInfo())
        {
        }

        #endregion

        #region IAnalyticsProvider Members

        public ProviderCompatibility Compatibility
        {
            get { return ProviderCompatibility.All; }
        }

        public IDictionary<string, object> GetAnalytics()
        {
            // Locking here serializes with FillProductEdition calls from the Reloaded event.
            // Monitor locks are reentrant, so the nested lock that FillProductEdition takes on
            // this thread does not deadlock.
            lock (this.values)
            {
                // A null edition is never stored, so this check repeats on each call until
                // GetProductEdition returns a non-null string.
                if (!this.values.ContainsKey("Product edition"))
                {
                    this.FillProductEdition();
                }

                // Returns a copy, so the caller can enumerate it while the shared dictionary keeps
                // changing.
                return new Dictionary<string, object>(this.values);
            }
        }
        #endregion

        #region Methods

        private void RegisterEvents()
        {
            this.opticsProFeature.Reloaded += this.OnFeatureReloaded;
        }

        private void OnFeatureReloaded(IFeature feature)
        {
            this.FillProductEdition();
        }

        private void FillValues(Version version, string language, Guid userId)
        {
            this.values["Build number"] = version.Revision;
            this.values["Product version"] = version.ToString(3);
            this.values["Language"] = this.GetLanguageCode(language);
            this.values["Platform"] = "Win";
            this.values["OS version"] = this.GetOsName();
            this.values["OS edition"] = this.GetOsEdition();
            this.values["OS version number"] = this.GetOsVersion();
            this.values["LandeZa User ID"] = userId.ToString();
            this.values[".Net version"] = this.dotNetVersionCollector.Version;
        }

        private void FillProductEdition()
        {
            lock (this.values)
            {
                string productEdition = this.GetProductEdition();

                if (productEdition != null)
                {
                    this.values["Product edition"] = productEdition;
                }
            }
        }

        private string GetLanguageCode(string language)
        {
            try
            {
                // Any exception from the conversion is logged at debug level and reported as
                // Unknown rather than failing construction.
                return this.languageHelper.ToTwoLetterIsoCode(language);
            }
            catch (Exception ex)
            {
                Log.Helper.Analytics().Debug(ex, "Unable to retrieve language code for '{0}'", language);
                return "Unknown";
            }
        }

        private string GetOsName()
        {
            try
            {
                // A null osInfo raises NullReferenceException here, which the catch turns into
                // Unknown. The edition and version getters behave the same way.
                return this.osInfo.name;
            }
            catch (Exception ex)
            {
                Log.Helper.Analytics().Debug(ex, "Unable to retrieve Operating System name");
                return "Unknown";
            }
        }

        private string GetOsEdition()
        {
            try
            {
                return this.osInfo.edition;
            }
            catch (Exception ex)
            {
                Log.Helper.Analytics().Debug(ex, "Unable to retrieve Operating System edition");
                return "Unknown";
            }
        }

        private string GetOsVersion()
        {
            try
            {
                return this.osInfo.version.ToString();
            }
            catch (Exception ex)
            {
                Log.Helper.Analytics().Debug(ex, "Unable to retrieve Operating System version");
                return "Unknown";
            }
        }

        /// <summary>
        /// The checks run in a fixed order. Invalid assemblies yield an empty string, and a demo
        /// yields Demo or Expired demo. An activated feature yields its edition name. A feature
        /// that is valid but neither demo nor activated raises NotSupportedException to the caller.
        /// In every other case the result is null, so no edition is stored.
        /// </summary>
        private string GetProductEdition()
        {
            // An empty string is not null, so FillProductEdition stores it and GetAnalytics stops
            // recomputing the edition.
            if (!this.isVersionValid)
            {
                return string.Empty;
            }

            if (this.opticsProFeature.IsDemo)
            {
                return !this.opticsProFeature.IsExpired ? "Demo" : "Expired demo";
            }

            if (this.opticsProFeature.IsActivated)
            {
                return this.opticsProFeature.Edition.ToString();
            }

            if (this.opticsProFeature.IsValid)
            {
                throw new NotSupportedException();
            }

            return null;
        }
        #endregion

        internal RuntimeAnalyticsProvider([NotNull] IDopProductDescription productDescription, [NotNull] IOpticsProFeature opticsProFeature, [NotNull] IUISettings uiSettings, [NotNull] IUserIdModule userId, [NotNull] AssembliesValidatorModule assembliesValidator, [NotNull] ILanguageHelper languageHelper, [NotNull] IDotNetFrameworkCollector dotNetVersionCollector, OSInfo osInfo)
        {
            this.values = new Dictionary<string, object>();

            this.opticsProFeature = opticsProFeature;
            this.languageHelper = languageHelper;
            this.osInfo = osInfo;
            // Assembly validity is read only once here, so later edition computations always use
            // this value.
            this.isVersionValid = assembliesValidator.AreAssembliesValid;
            this.dotNetVersionCollector = dotNetVersionCollector;

            // Fills the fixed values once; after this, only Product edition changes.
            this.FillValues(productDescription.ProductVersion, uiSettings.PrefsLanguage, userId.UserId);
            this.RegisterEvents();
        }

        private readonly IOpticsProFeature opticsProFeature;
        private readonly ILanguageHelper languageHelper;
        private readonly OSInfo osInfo;
        private readonly IDotNetFrameworkCollector dotNetVersionCollector;
        private readonly bool isVersionValid;
        /// <summary>
        /// Shared result store; the instance itself is the lock object for every access.
        /// </summary>
        private readonly IDictionary<string, object> values;
    }
}
