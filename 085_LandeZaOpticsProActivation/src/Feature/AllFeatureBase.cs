#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.UI;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

#endregion

namespace LandeZa.OpticsPro.Activation.Feature
{
    /// <summary>
    ///     Classe de base pour les features de type "tous les produits" : Easy, Expert, ViewPoint, NoiseReduction
    /// </summary>
    /// <typeparam name="TAllFeature">Interface de la feature</typeparam>
    /// <typeparam name="TTestableFeature">Fonctionnalité de test utilisé par la classe</typeparam>
    public abstract class AllFeatureBase<TAllFeature, TTestableFeature> : IActivableFeature, ITestableFeature
        where TAllFeature : class, IActivableFeature
        where TTestableFeature : class, TAllFeature, ITestableFeature
    {
        #region Fields

        private readonly IActivationService activationService;

        private readonly IEnumerable<TAllFeature> allFeatures;

        private readonly TTestableFeature testableFeature;

        #endregion

        #region Constructors

        /// <summary>
        ///     Constructeur
        /// </summary>
        /// <param name="activationService">Service d'activation</param>
        /// <param name="allFeatures">Liste des fonctionalités utilisées par la classe</param>
        /// <param name="testableFeature">Fonctionalité de test utilisée par la classe</param>
        protected AllFeatureBase(IActivationService activationService, IEnumerable<TAllFeature> allFeatures,
            TTestableFeature testableFeature)
        {
            if (activationService == null)
            {
                throw new ArgumentNullException(nameof(activationService));
            }

            if (allFeatures == null)
            {
                throw new ArgumentNullException(nameof(allFeatures));
            }

            // Checked up front because IsValid, IsClockValid and prefix lookups call members on
            // every element without null checks.
            if (allFeatures.Contains(null))
            {
                throw new ArgumentNullException("allFeatures can not contain null feature");
            }

            if (testableFeature == null)
            {
                throw new ArgumentNullException(nameof(testableFeature));
            }

            this.activationService = activationService;
            // The sequence is stored, not copied; a lazily built sequence is re-evaluated on each
            // Any and SingleOrDefault.
            this.allFeatures = allFeatures;
            this.testableFeature = testableFeature;

            // Subscribes to the shared service with no matching unsubscribe, so the service keeps
            // this object alive for its lifetime.
            RegisterEvents();
        }

        #endregion

        #region  Events

        /// <summary>
        ///     Occures when the feature has been reloaded.
        /// </summary>
        public event Action<IFeature> Reloaded;

        /// <summary>
        /// </summary>
        public event Action<IFeature> LicenseUpdated;

        #endregion

        #region  Properties

        /// <summary>
        ///     Nom du produit
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        ///     Indique si le produit est activé
        /// </summary>
        public abstract bool IsActivated { get; }

        /// <summary>
        ///     True si l'une des features de la classe est valide (effectue les vérification de la licence)
        /// </summary>
        public bool IsValid => this.allFeatures.Any(f => f.IsValid);

        /// <summary>
        ///     Version du produit
        /// </summary>
        public string DisplayVersion
        {
            get
            {
                // Empty when no edition matches the current code, e.g. before any code is entered.
                var activableFeature = this.GetFeatureFromActivationCode(this.ActivationCode);
                return activableFeature != null ? activableFeature.DisplayVersion : string.Empty;
            }
        }

        /// <summary>
        ///     Récupère la version
        /// </summary>
        public Version Version
        {
            get
            {
                var activableFeature = this.GetFeatureFromActivationCode(this.ActivationCode);
                return activableFeature != null ? activableFeature.Version : null;
            }
        }

        /// <summary>
        ///     Retourne la valeur du module : Nom+Version
        /// </summary>
        public virtual string DisplayNameAndVersion
            => string.Format(" {0} {1} ", this.DisplayName, this.DisplayVersion).Trim();

        /// <summary>
        /// </summary>
        public bool IsClockValid => this.allFeatures.Any(f => f.IsClockValid);

        /// <summary>
        /// </summary>
        /// <param name="license"></param>
        /// <param name="licenseRequestInfo"></param>
        public void SaveLicenseAndReload(string license, ILicenseRequestInfo licenseRequestInfo)
        {
            var activationLicenseRequestInfo = licenseRequestInfo as IActivationLicenseRequestInfo;
            // A demo request carries no activation code, so the code last set on this object is
            // used instead.
            var activationCode
                = activationLicenseRequestInfo == null ? this.ActivationCode : activationLicenseRequestInfo.ActivationCode;

            var activableFeature = GetFeatureFromActivationCode(activationCode);

            // Peut arriver dans les cas d'activation sur un PC non connecté à internet
            // (l'information de la version n'est pas connue)
            if (activableFeature != null)
            {
                // Delegates to the one edition owning the code; when no edition matches, the
                // licence is silently not saved.
                activableFeature.SaveLicenseAndReload(license, licenseRequestInfo);
            }
        }

        /// <summary>
        ///     Code d'activation
        /// </summary>
        public virtual string ActivationCode { get; private set; }

        #endregion

        #region  Methods - Public

        /// <summary>
        ///     Permet de valider le code d'activation
        /// </summary>
        /// <param name="activationCode">Code d'activation à tester</param>
        /// <returns>True si le code d'activation est valide</returns>
        public bool IsActivationCodePrefixValid(string activationCode)
        {
            return this.allFeatures.Any(f => f.IsActivationCodePrefixValid(activationCode));
        }

        /// <summary>
        ///     Affiche la fenêtre d'activation
        /// </summary>
        /// <param name="owner">Owner pour l'affichage de la fenêtre</param>
        /// <returns>True si l'activation est valide</returns>
        public bool ShowActivationDialog(Window owner)
        {
            // Cleared so a code from an earlier attempt cannot pick the edition while the dialog
            // runs.
            this.ActivationCode = string.Empty;

            var activationWindows = new ActivationUI();
            return activationWindows.ShowActivationDialog(this, owner);
        }

        /// <summary>
        /// </summary>
        /// <param name="activationCode"></param>
        public IActivationLicenseRequestInfo GetLicenseRequestInfoManual(string activationCode)
        {
            // Stored before lookup so a later SaveLicenseAndReload without an activation request
            // still finds the same edition.
            this.ActivationCode = activationCode;

            var activableFeature = this.GetFeatureFromActivationCode(activationCode);
            return activableFeature?.GetLicenseRequestInfoManual(activationCode);
        }

        /// <summary>
        /// </summary>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        public IActivationLicenseRequestInfo GetLicenseRequestInfo(string activationCode)
        {
            this.ActivationCode = activationCode;

            var activableFeature = this.GetFeatureFromActivationCode(activationCode);
            return activableFeature?.GetLicenseRequestInfo(activationCode);
        }

        /// <summary>
        /// </summary>
        public bool IsDemo => this.testableFeature.IsDemo;

        /// <summary>
        /// </summary>
        public uint RemainingDays => this.testableFeature.RemainingDays;

        /// <summary>
        /// </summary>
        public uint TotalDays => this.testableFeature.TotalDays;

        /// <summary>
        /// </summary>
        public bool IsExpired => this.testableFeature.IsExpired;

        /// <summary>
        /// </summary>
        /// <param name="email"></param>
        /// <param name="countryCode"></param>
        /// <param name="subscribeNewsletter"></param>
        /// <returns></returns>
        public IDemoLicenseRequestInfo GetLicenseRequestInfoDemo(string email, string countryCode,
            bool subscribeNewsletter)
        {
            // A demo is served by the testable feature alone, so any previous code is dropped to
            // keep DisplayVersion and Version from reporting an edition.
            this.ActivationCode = string.Empty;

            return this.testableFeature.GetLicenseRequestInfoDemo(email, countryCode, subscribeNewsletter);
        }

        /// <summary>
        /// </summary>
        public bool ShowStartDemoDialog(Window owner)
        {
            return this.testableFeature.ShowStartDemoDialog(owner);
        }

        /// <summary>
        /// </summary>
        /// <param name="ownerHandle"></param>
        /// <returns></returns>
        public virtual bool ShowStartDemoDialog(IntPtr ownerHandle)
        {
            return this.testableFeature.ShowStartDemoDialog(ownerHandle);
        }

        #endregion

        #region  Methods - Protected

        /// <summary>
        ///     Liste des features
        /// </summary>
        protected IEnumerable<TAllFeature> AllFeatures => this.allFeatures;
        /// <summary>
        /// Demo state and trial dialogs always come from this single feature, whichever edition the
        /// code selects.
        /// </summary>
        protected TTestableFeature TestableFeature => this.testableFeature;

        /// <summary>
        ///     Service d'activation
        /// </summary>
        protected IActivationService ActivationService => this.activationService;

        /// <summary>
        /// </summary>
        protected void RaiseLicenseUpdated()
        {
            LicenseUpdated?.Invoke(this);
        }

        /// <summary>
        ///     Récupère la feature à partir du code d'activation
        /// </summary>
        /// <param name="activationCode">Code d'activation à tester</param>
        /// <returns>La feature correspondante</returns>
        protected TAllFeature GetFeatureFromActivationCode(string activationCode)
        {
            // SingleOrDefault throws if two grouped features accept the same code prefix, so
            // editions must have prefixes that never overlap; no match gives null.
            return this.allFeatures.SingleOrDefault(f => f.IsActivationCodePrefixValid(activationCode));
        }

        #endregion

        #region  Methods - Private

        /// <summary>
        ///     Register events about reload of features
        /// </summary>
        private void RegisterEvents()
        {
            this.activationService.Reloaded += this.OnFeatureLoaded;
        }

        #endregion

        #region  Methods - Events

        private void OnFeatureLoaded()
        {
            // Re-raised with this object as sender so listeners see the grouped feature rather
            // than an individual edition.
            Reloaded?.Invoke(this);
        }

        #endregion
    }
}
