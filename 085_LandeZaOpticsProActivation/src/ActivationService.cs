using System;
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation
{
    /// <summary>
    /// The activation service: it gives the licences folder to the licensing library
    /// (<see cref="FeatureManager"/>) and reloads the licences of every feature, telling the
    /// features and restrictions before and after so that no one reads a licence halfway through a
    /// reload. Started right after the splash screen, so the splash hears Initialized.
    /// </summary>
    [ServiceInitOrder(3)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ActivationService : IActivationService
    {
        [ImportingConstructor]
        public ActivationService(IApplicationPaths applicationPaths)
            : this(Path.Combine(applicationPaths.RoamingApplicationDataPathLandeZa, "Licenses"))
        {
        }

        internal ActivationService(string licensesFolderPath)
        {
            this.LicensesFolderPath = licensesFolderPath;
            this.FeatureManager = new LandeZaActivation.FeatureManager(licensesFolderPath);
        }

        /// <summary>Raised once the licences are loaded.</summary>
        public event Action Initialized;

        /// <summary>Raised after every reload, once features and restrictions read the new licences.</summary>
        public event Action Reloaded;

        /// <summary>Raised before a reload; the features lock their licence reads until FeaturesReloaded.</summary>
        internal event Action FeaturesReloading;

        internal event Action FeaturesReloaded;

        /// <summary>Raised before a reload; the restrictions hold their checks until ReloadedInternal.</summary>
        internal event Action ReloadingInternal;

        internal event Action ReloadedInternal;

        public string LicensesFolderPath { get; private set; }

        public string LicenseExtension
        {
            get { return ".lic"; }
        }

        public bool IsInitialized { get; private set; }

        /// <summary>The licensing library's manager, which names this computer in licence requests.</summary>
        public LandeZaActivation.FeatureManager FeatureManager { get; private set; }

        public void InitService()
        {
            this.IsInitialized = true;
            Raise(this.Initialized);
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        /// <summary>
        /// Reloads the licences: the features drop what they read (and block their readers) and the
        /// restrictions wait, then both are released in reverse order before Reloaded is raised.
        /// </summary>
        public void Reload()
        {
            Raise(this.ReloadingInternal);
            try
            {
                Raise(this.FeaturesReloading);
            }
            finally
            {
                Raise(this.FeaturesReloaded);
                Raise(this.ReloadedInternal);
            }

            Raise(this.Reloaded);
        }

        private static void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }
    }
}
