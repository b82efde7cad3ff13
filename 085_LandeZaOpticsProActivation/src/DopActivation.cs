/*
 * Wraps per-product native activation objects as feature objects for the licensing layer. Each
 * FilmPack version class supplies its native activation instance, display name, version and an
 * activation-code prefix check. The generic base reads licence state under a lock, builds license
 * request objects, shows dialogs through a UI type created on each call, and writes license files
 * into the service's licenses folder. The base also hooks the activation service's reload events:
 * FeaturesReloading takes the lock and invalidates the native object, and FeaturesReloaded or
 * Initialized release it, so reads from other threads wait while a reload runs. FilmPackAllFeature
 * combines every imported FilmPack feature with the version 5 feature, which it uses for demos.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.LicenseRequestInfo;
using LandeZa.OpticsPro.Activation.UI;
using LandeZa.OpticsPro.Interfaces;
using LandeZaActivation;
using PelveNex.CorrectionEngine;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.LocalizationHelpers;
using PostSharp.Patterns.Model;
using PropertyChanged;
using System.Windows;
using System.Windows.Interop;
using System.IO;
using System.Threading;

namespace LandeZa.OpticsPro.Activation
{
    namespace Feature
    {
        /// <summary>
        /// Base class for all standard activable modules.
        /// </summary>
        [ExportModuleType("FeatureBase", typeof (IFeature))]
        [NotifyPropertyChanged]
        [AddINotifyPropertyChangedInterface]
        public abstract class FeatureBase<TUI> : IFeature where TUI : class, IFeatureUI, new()
        {
            #region Fields

            /// <summary>
            /// Kept as the interface for callers, but the constructor also requires it to be the
            /// concrete ActivationService so that it can subscribe to the reload events.
            /// </summary>
            private readonly IActivationService activationService;
            /// <summary>
            /// Native activation object that every licence property reads; it is touched only
            /// inside GetActivationData or the reload handlers.
            /// </summary>
            private readonly LandeZaActivation.IActivation nativeActivation;
            /// <summary>
            /// Shared by both GetActivationData overloads and the reload handlers; during a service
            /// reload it stays held from FeaturesReloading until FeaturesReloaded.
            /// </summary>
            private readonly object activationLock = new object();

            #endregion

            #region Constructors

            /// <summary>
            /// Both arguments are required. The cast below throws InvalidCastException if the
            /// service is any IActivationService other than ActivationService, and the
            /// subscriptions tie this feature's lifetime to the service.
            /// </summary>
            protected FeatureBase(LandeZaActivation.IActivation instance, IActivationService activationService)
            {
                if (instance == null)
                {
                    throw new ArgumentNullException("instance");
                }
                if (activationService == null)
                {
                    throw new ArgumentNullException("activationService");
                }
                this.nativeActivation = instance;
                this.activationService = activationService;
                ActivationService internalActivationService = (ActivationService) this.activationService;

                // Reloading enters the lock and Reloaded exits it, so these two handlers must stay
                // paired on the same thread for the lock to be released.
                internalActivationService.FeaturesReloading += ActivationServiceFeaturesReloading;
                internalActivationService.FeaturesReloaded += ActivationServiceFeaturesReloaded;
                internalActivationService.Reloaded += ActivationServiceReloaded;
                // Initialized reuses the release handler; because that handler only exits when the
                // calling thread holds the lock, an Initialized with no preceding
                // FeaturesReloading does nothing.
                internalActivationService.Initialized += ActivationServiceFeaturesReloaded;
            }

            #endregion

            #region Events

            /// <summary>
            ///   Occurs when the service instance has been reloaded.
            /// </summary>
            /// <remarks>
            ///   This event occurs in two cases: if the service detects
            ///   a change on the system and automatically reloads
            ///   or when the user explicitly calls <see cref="ActivationService.Reload(bool)" />.
            /// </remarks>
            public event Action<IFeature> Reloaded;

            /// <summary>
            ///   Occurs when the license has been updated.
            /// </summary>
            public event Action<IFeature> LicenseUpdated;

            #endregion

            #region IFeature Members

            /// <summary>
            ///   Provides a reference to the underlying activation service instance
            /// </summary>
            protected IActivationService ActivationService
            {
                get { return this.activationService; }
            }

            public abstract string DisplayName { get; }

            public abstract Version Version { get; }

            public virtual string DisplayVersion
            {
                // Only the major part is shown, so a Version of 4.5 displays as "4" unless a
                // subclass overrides this.
                get { return this.Version.Major.ToString(); }
            }

            public virtual string DisplayNameAndVersion
            {
                // Joins the two with a space, e.g. "<DisplayName> 5" for a feature whose Version
                // is 5.0.
                get { return string.Format("{0} {1}", this.DisplayName, this.DisplayVersion); }
            }

            public string ProductName
            {
                // Each of these properties takes activationLock separately, so two reads in a row
                // can straddle a reload.
                get { return this.GetActivationData(a => a.ProductName); }
            }

            public string DemoProductName
            {
                get { return this.GetActivationData(a => a.DemoProductName); }
            }

            public string ProductVersion
            {
                get { return this.GetActivationData(a => a.ProductVersion); }
            }

            public string DemoProductVersion
            {
                get { return this.GetActivationData(a => a.DemoProductVersion); }
            }

            public uint RemainingDays
            {
                // Math.Max raises any negative day count to zero before the cast to uint, so -3
                // reads as 0 and does not wrap to a huge unsigned value.
                get { return (uint) Math.Max(0, this.GetActivationData(f => f.DemoRemainingDays)); }
            }

            public uint TotalDays
            {
                get { return (uint) Math.Max(0, this.GetActivationData(f => f.DemoTotalDays)); }
            }

            public bool IsDemo
            {
                get { return this.GetActivationData(f => f.IsDemo); }
            }

            public virtual bool IsActivated
            {
                get { return this.GetActivationData(f => f.IsActivated); }
            }

            public bool IsValid
            {
                get { return this.GetActivationData(f => f.IsValid); }
            }

            public string ActivationCode
            {
                get
                {
                    var currentCode = this.GetActivationData(f => f.ActivationCode);
                    // An empty code is turned into null, so callers only need to test for null.
                    return string.IsNullOrEmpty(currentCode) ? null : currentCode;
                }
            }

            public bool IsExpired
            {
                get { return this.GetActivationData(f => f.IsExpired); }
            }

            public bool IsClockValid
            {
                // The native object reports an invalid clock; the flag is inverted here so that
                // true means the clock is usable.
                get { return this.GetActivationData(f => (!f.IsClockInvalid)); }
            }

            /// <summary>
            ///   Builds a licensing request object for this feature.
            /// </summary>
            /// <param name="activationCode">A valid activation code.</param>
            /// <returns>
            ///   An <see cref="IActivationLicenseRequestInfo" /> instance containing activation license request data.
            /// </returns>
            public IActivationLicenseRequestInfo GetLicenseRequestInfo(string activationCode)
            {
                // The product name and version are read from the native activation at call time;
                // the activation code is passed through unchecked.
                return new LicenseRequestInfo.LicenseRequestInfo(ProductName, ProductVersion, activationCode);
            }

            /// <summary>
            ///   Builds a manual licensing request object for this feature.
            /// </summary>
            /// <param name="activationCode">A valid activation code.</param>
            /// <returns>
            ///   An <see cref="IActivationLicenseRequestInfo" /> instance containing activation license request data.
            /// </returns>
            public IActivationLicenseRequestInfo GetLicenseRequestInfoManual(string activationCode)
            {
                // Same product data as the automatic request; only the request type differs.
                return new LicenseRequestInfoManual(ProductName, ProductVersion, activationCode);
            }

            /// <summary>
            ///   Builds a licensing request demo object for this feature.
            /// </summary>
            /// <param name="email">The email set by the user.</param>
            /// <param name="countryCode">The country code.</param>
            /// <param name="subscribeNewsletter">True if thee user wants to subscribe to newsletter, false otherwise.</param>
            /// <returns>
            ///   An <see cref="IDemoLicenseRequestInfo" /> instance containing demo license request data.
            /// </returns>
            public IDemoLicenseRequestInfo GetLicenseRequestInfoDemo(string email, string countryCode, bool subscribeNewsletter)
            {
                // Demo requests use the demo product name and version, which can differ from the
                // full product's.
                return new LicenseRequestInfoDemo(DemoProductName, DemoProductVersion, email, countryCode, subscribeNewsletter);
            }

            /// <summary>
            ///   Shows the activation dialog of the current activable feature.
            /// </summary>
            /// <param name="owner">The dialog owner window.</param>
            /// <returns>True if the activation succeed, false otherwise.</returns>
            /// <exception cref="InvalidOperationException">Occurs when the owner is not part of this process.</exception>
            public bool ShowActivationDialog(Window owner)
            {
                // A fresh UI object is created on every call; if TUI does not implement
                // IActivableFeatureUI the method returns false without showing anything.
                var tempActivationUi = new TUI() as IActivableFeatureUI;
                return tempActivationUi != null && tempActivationUi.ShowActivationDialog(this as IActivableFeature, owner);
            }

            /// <summary>
            ///   Shows the demo selection dialog of the current testable feature.
            /// </summary>
            /// <param name="owner">The dialog owner window.</param>
            /// <returns>True if the demo start has been requested, false otherwise.</returns>
            /// <exception cref="InvalidOperationException">Occurs when the owner is not part of this process.</exception>
            public bool ShowStartDemoDialog(Window owner)
            {
                // Converts the WPF window to its native handle and defers to the handle overload.
                return ShowStartDemoDialog(new WindowInteropHelper(owner).Handle);
            }

            /// <summary>
            ///  Shows the demo selection dialog of the current testable feature.
            /// </summary>
            /// <param name="ownerHandle">The owner window handle.</param>
            /// <returns></returns>
            public bool ShowStartDemoDialog(IntPtr ownerHandle)
            {
                var tempTestUi = new TUI() as ITestableFeatureUI;
                // When TUI is not an ITestableFeatureUI the result is false even if SkipDemoDialog
                // is set; otherwise that setting short-circuits to true without showing the
                // dialog.
                return tempTestUi != null && (Properties.Settings.Default.SkipDemoDialog || tempTestUi.ShowStartDemoDialog(this as ITestableFeature, ownerHandle));
            }

            /// <summary>
            ///   Save the specified license on the user disk and reload license database.
            /// </summary>
            /// <param name="license">The ASCII armored license in Base 64.</param>
            /// <param name="licenseRequestInfo">The license request info.</param>
            public void SaveLicenseAndReload(string license, ILicenseRequestInfo licenseRequestInfo)
            {
                // Order matters: the file must be on disk before Reload so the native activation
                // sees it, and LicenseUpdated is raised last so handlers read the reloaded state.
                this.SaveLicense(license, licenseRequestInfo);
                this.activationService.Reload();
                this.RaiseLicenseUpdated();
            }

            /// <summary>
            ///   Save the specified license on the user disk.
            /// </summary>
            /// <param name="license">The ASCII armored license in Base 64.</param>
            /// <param name="licenseRequestInfo">The license request info.</param>
            public void SaveLicense(string license, ILicenseRequestInfo licenseRequestInfo)
            {
                // Stays null until the temp path is built, so the finally block deletes only a
                // file this call could have created.
                string currentLicTemporaryPath = null;
                try
                {
                    try
                    {
                        // Output given license to file
                        currentLicTemporaryPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + this.ActivationService.LicenseExtension;
                        try
                        {
                            // The text is first written as base 64; if that throws FormatException
                            // it is written again as is.
                            ActivationHelper.Instance.DumpLicense64ToFile(license, currentLicTemporaryPath);
                        }
                        catch (FormatException)
                        {
                            ActivationHelper.Instance.DumpLicenseToFile(license, currentLicTemporaryPath);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while building or writing the temp file is rethrown with a
                        // localized message, with the original exception as the inner one.
                        throw new Exception(LocalizedEnumConverter.GetEnumDescription(TrialMessages.TempFileCreationError), e);
                    }
                    try
                    {
                        // Replace previous file
                        ActivationHelper.Instance.CopyFileAndRemovedOld(currentLicTemporaryPath, this.GenerateLicenseFullName(licenseRequestInfo), GenerateLicenseBaseName(licenseRequestInfo, false));
                    }
                    catch (Exception e)
                    {
                        // Copy failures get their own localized message, so the two stages can be
                        // told apart.
                        throw new Exception(LocalizedEnumConverter.GetEnumDescription(TrialMessages.ResponseFileCreationError), e);
                    }
                }
                finally
                {
                    // Runs on success and on failure, so the temp copy of the license never
                    // outlives this call.
                    if (currentLicTemporaryPath != null && File.Exists(currentLicTemporaryPath))
                    {
                        File.Delete(currentLicTemporaryPath);
                    }
                }
            }

            #endregion

            #region Protected Members

            // Enter and exit a critical section when reloading.
            protected T GetActivationData<T>(Func<LandeZaActivation.IActivation, T> action, T defaultValue = default(T))
            {
                // Every read of native activation data goes through this lock, so a read waits
                // while another thread is in the middle of a reload.
                lock (activationLock)
                {
                    T information = action(this.nativeActivation);
                    return information;
                }
            }

            /// <summary>
            /// Overload for actions that return nothing; it always reports true once the action has
            /// run under the lock.
            /// </summary>
            protected bool GetActivationData(Action<LandeZaActivation.IActivation> action)
            {
                lock (activationLock)
                {
                    action(this.nativeActivation);
                    return true;
                }
            }

            protected virtual void RaiseReloaded()
            {
                // The delegate is copied to a local first, so a handler unsubscribing between the
                // null check and the call cannot cause a null invocation.
                Action<IFeature> self = Reloaded;
                if (self != null)
                {
                    self(this);
                }
            }

            protected void RaiseLicenseUpdated()
            {
                // Same copy-then-invoke pattern as RaiseReloaded; it is raised after license saves
                // and demo edition changes.
                Action<IFeature> self = LicenseUpdated;
                if (self != null)
                {
                    self(this);
                }
            }

            protected string GetProductCode(string activationCode)
            {
                // A null code or one shorter than two characters gives an empty product code,
                // which matches no product resource.
                if (string.IsNullOrEmpty(activationCode) || activationCode.Length < 2)
                {
                    return string.Empty;
                }

                // The first two characters, e.g. "AB4..." gives "AB".
                return activationCode.Substring(0, 2);
            }

            protected int GetProductVersion(string activationCode)
            {
                //activationCode like "12x5yyyyyyyy-yyyyyy-yyyyyyyyyyyyyy", so we expect 3 chars min
                if (string.IsNullOrEmpty(activationCode) || activationCode.Length < 3)
                {
                    // -1 marks a code too short to hold a version digit, so no prefix check
                    // expecting a positive version can match it.
                    return -1;
                }

                int numericVersion;
                // Only the third character is parsed. If it is not a digit, TryParse leaves 0, so
                // "ABx..." gives 0 and "AB4..." gives 4.
                int.TryParse(activationCode.Substring(2, 1), out numericVersion);

                return numericVersion;
            }

            #endregion

            #region Private Members

            private string GenerateLicenseFullName(ILicenseRequestInfo requestInfo)
            {
                // Appends a UTC timestamp in yyyyMMdd_HHmmss form, e.g.
                // "<folder>\P_5_<yyyyMMdd_HHmmss><LicenseExtension>" for product "P" version "5".
                return string.Format(@"{0}_{1}{2}", GenerateLicenseBaseName(requestInfo, true), DateTime.UtcNow.ToString("yyyyMMdd_HHmmss"), this.ActivationService.LicenseExtension);
            }

            private string GenerateLicenseBaseName(ILicenseRequestInfo requestInfo, bool includeProductVersion)
            {
                // Without the version the name keeps its trailing underscore, e.g. "P_", so it is
                // a prefix shared by every versioned name of the product.
                string strFileName = string.Format(@"{0}_{1}", requestInfo.ProductName, includeProductVersion ? requestInfo.ProductVersion : string.Empty);
                return Path.Combine(this.ActivationService.LicensesFolderPath, strFileName);
            }

            private void ActivationServiceFeaturesReloading()
            {
                // The lock is entered with no matching exit here and stays held until
                // ActivationServiceFeaturesReloaded runs on this thread; being reentrant, it still
                // lets this thread read data during the reload.
                Monitor.Enter(this.activationLock);
                // Invalidated while holding the lock, so no reader can see the native object
                // halfway through a reload.
                this.nativeActivation.Invalidate();
            }

            private void ActivationServiceFeaturesReloaded()
            {
                // Monitor.IsEntered checks only the current thread, so this exits just a lock that
                // this thread took in ActivationServiceFeaturesReloading.
                if (Monitor.IsEntered(this.activationLock))
                {
                    Monitor.Exit(this.activationLock);
                }
            }

            private void ActivationServiceReloaded()
            {
                // Forwards the service-level Reloaded to this feature's own Reloaded event, via
                // the overridable raiser.
                this.RaiseReloaded();
            }

            #endregion
        }

        /// <summary>
        /// Shared creation policy gives one instance per container, matching the singleton native
        /// activation it wraps.
        /// </summary>
        [ExportModuleType("FilmPack2Feature", typeof(IFilmPackFeature))]
        [PartCreationPolicy(CreationPolicy.Shared)]
        internal sealed class FilmPack2Feature : FeatureBase<ActivationUI>, IFilmPackFeature
        {
            #region Constructors
            /// <summary>
            /// The container uses this constructor and binds the feature to the process-wide
            /// FilmPack2Activation instance.
            /// </summary>
            [ImportingConstructor]
            public FilmPack2Feature(IActivationService activationService)
                : base(LandeZaActivation.FilmPack2Activation.Instance, activationService)
            {
            }

            /// <summary>
            ///   Injection constructor only for unit tests purposes.
            /// </summary>
            /// <param name="activation">Injectable activation instance.</param>
            /// <param name="activationService">Input activation service wrapper.</param>
            internal FilmPack2Feature(LandeZaActivation.FilmPack2Activation activation, IActivationService activationService)
                : base(activation, activationService)
            {
            }

            #endregion

            #region Instance Members

            public override string DisplayName
            {
                get { return Properties.Resources.LandeZaFilmPackDisplayName; }
            }

            public override Version Version
            {
                // Fixed at 2.0, so the inherited DisplayVersion shows "2".
                get { return new Version(2,0); }
            }

            public bool CanUpgrade
            {
                // Version 2 always reports that it cannot be upgraded.
                get { return false; }
            }

            public bool IsActivationCodePrefixValid(string activationCode)
            {
                var productCode = GetProductCode(activationCode);
                var productVersion = GetProductVersion(activationCode);
                // Accepted only when the code starts with the FilmPack product code followed by
                // the digit 2.
                return productCode == Properties.Resources.FilmPackProductCode && productVersion == 2;
            }

            #endregion
        }

        [ExportModuleType("FilmPack3Feature", typeof(IFilmPackFeature))]
        [ExportModuleType("FilmPack3Feature", typeof(IFilmPack3Feature))]
        [PartCreationPolicy(CreationPolicy.Shared)]
        internal sealed class FilmPack3Feature : FeatureBase<ActivationUI>, IFilmPack3Feature
        {
            #region Constructors
            /// <summary>
            /// Exported both as a generic FilmPack feature and as the version 3 feature, so it
            /// takes part in FilmPackAllFeature's imports.
            /// </summary>
            [ImportingConstructor]
            public FilmPack3Feature(IActivationService activationService)
                : base(LandeZaActivation.FilmPack3Activation.Instance, activationService)
            {
            }

            /// <summary>
            ///   Injection constructor only for unit tests purposes.
            /// </summary>
            /// <param name="activation">Injectable activation instance.</param>
            /// <param name="activationService">Input activation service wrapper.</param>
            internal FilmPack3Feature(IFilmPack3Activation activation, IActivationService activationService)
                : base(activation, activationService)
            {
            }

            #endregion

            #region Instance Members

            public override string DisplayName
            {
                get { return Properties.Resources.LandeZaFilmPackDisplayName; }
            }

            public override string DisplayVersion
            {
                // Elite is shown as "Expert", e.g. "3 Expert"; otherwise the enum name is used,
                // e.g. "3 Essential".
                get { return string.Format("{0} {1}", this.Version.Major, this.Edition == Edition.Elite ? "Expert" : this.Edition.ToString()); }
            }

            public override Version Version
            {
                get { return new Version(3,0); }
            }

            public Edition Edition
            {
                // Maps the native expert flag onto the shared Edition enum: expert means Elite,
                // otherwise Essential.
                get { return this.GetActivationData(a => ((IFilmPack3Activation) a).IsExpert ? Edition.Elite : Edition.Essential, Edition.None); }
            }

            public FilmPack3Edition DemoEdition
            {
                get { return this.GetActivationData(a => ((IFilmPack3Activation) a).DemoType); }
                // The assignment lambda yields the assigned value, so the generic overload is
                // chosen and the write to DemoType happens under the lock.
                set { this.GetActivationData(a => ((IFilmPack3Activation) a).DemoType = value, value); }
            }

            public bool CanUpgrade
            {
                // Only an activated Essential licence with a valid clock is upgradable.
                get { return this.IsClockValid && this.IsActivated && this.Edition == Edition.Essential; }
            }

            public bool IsActivationCodePrefixValid(string activationCode)
            {
                var productCode = GetProductCode(activationCode);
                var productVersion = GetProductVersion(activationCode);
                // Requires the version digit 3 after the FilmPack product code.
                return productCode == Properties.Resources.FilmPackProductCode && productVersion == 3;
            }

            #endregion
        }

        [ExportModuleType("FilmPack4Feature", typeof(IFilmPackFeature))]
        [ExportModuleType("FilmPack4Feature", typeof(IFilmPack4Feature))]
        [PartCreationPolicy(CreationPolicy.Shared)]
        internal sealed class FilmPack4Feature : FeatureBase<ActivationUI>, IFilmPack4Feature
        {
            #region Constructors
            [ImportingConstructor]
            public FilmPack4Feature(IActivationService activationService)
                : base(LandeZaActivation.FilmPack4Activation.Instance, activationService)
            {
            }

            /// <summary>
            ///   Injection constructor only for unit tests purposes.
            /// </summary>
            /// <param name="activation">Injectable activation instance.</param>
            /// <param name="activationService">Input activation service wrapper.</param>
            internal FilmPack4Feature(IFilmPack4Activation activation, IActivationService activationService)
                : base(activation, activationService)
            {
            }

            #endregion

            #region Instance Members

            public override string DisplayName
            {
                get { return Properties.Resources.LandeZaFilmPackDisplayName; }
            }

            public override string DisplayVersion
            {
                // Unlike versions 3 and 5, this uses the full Version, so it shows e.g. "4.5
                // Expert" rather than "4 Expert".
                get { return string.Format("{0} {1}", this.Version, this.Edition == Edition.Elite ? "Expert" : this.Edition.ToString()); }
            }

            public override Version Version
            {
                // The major part, 4, is what IsActivationCodePrefixValid compares against.
                get { return new Version(4,5); }
            }

            public Edition Edition
            {
                get { return this.GetActivationData(a => ((IFilmPack4Activation) a).IsExpert ? Edition.Elite : Edition.Essential, Edition.None); }
            }

            public bool CanUpgrade
            {
                get
                {
                    return this.IsClockValid && this.IsActivated && this.Edition == Edition.Essential;
                }
            }

            public bool IsActivationCodePrefixValid(string activationCode)
            {
                var productCode = GetProductCode(activationCode);
                var productVersion = GetProductVersion(activationCode);
                // Compares with Version.Major, so a code like "<code>4..." matches while Version
                // stays 4.x.
                return productCode == Properties.Resources.FilmPackProductCode && productVersion == this.Version.Major;
            }

            #endregion
        }

        [ExportModuleType("FilmPack5Feature", typeof(IFilmPackFeature))]
        [ExportModuleType("FilmPack5Feature", typeof(IFilmPack5Feature))]
        [PartCreationPolicy(CreationPolicy.Shared)]
        internal sealed class FilmPack5Feature : FeatureBase<ActivationFilmPack5UI>, IFilmPack5Feature
        {
            #region Constructors

            [ImportingConstructor]
            public FilmPack5Feature(IActivationService activationService)
                : base(LandeZaActivation.FilmPack5Activation.Instance, activationService)
            {
                // Routes the persisted demo edition through the setter, which writes it to the
                // native activation; the test constructor skips this step.
                this.DemoEdition = Properties.Settings.Default.FilmPack5DemoEdition;
            }

            /// <summary>
            ///   Injection constructor only for unit tests purposes.
            /// </summary>
            /// <param name="activation">Injectable activation instance.</param>
            /// <param name="activationService">Input activation service wrapper.</param>
            internal FilmPack5Feature(IFilmPack5Activation activation, IActivationService activationService)
                : base(activation, activationService)
            {
            }

            #endregion

            #region Instance Members

            public override string DisplayName
            {
                get { return Properties.Resources.LandeZaFilmPackDisplayName; }
            }

            public override string DisplayVersion
            {
                // Uses the enum name as is, so Elite shows as "5 Elite", not "Expert" as in
                // versions 3 and 4.
                get { return string.Format("{0} {1}", this.Version.Major, this.Edition); }
            }

            public override Version Version
            {
                get { return new Version(5,0); }
            }

            public Edition Edition
            {
                // The native Elite flag maps to Elite, otherwise to Essential.
                get { return this.GetActivationData(a => ((IFilmPack5Activation)a).IsElite ? Edition.Elite : Edition.Essential ,Edition.None); }
            }

            public Edition DemoEdition
            {
                get
                {
                    // Only Essential and Elite are mapped; any other native demo type, including
                    // Unknown, makes the getter throw NotSupportedException.
                    switch (this.GetActivationData(a => ((IFilmPack5Activation) a).DemoType, LandeZaFilmPack5Edition.Unknown))
                    {
                        case LandeZaFilmPack5Edition.Essential:
                            return Edition.Essential;

                        case LandeZaFilmPack5Edition.Elite:
                            return Edition.Elite;

                        default:
                            throw new NotSupportedException();
                    }
                }
                set
                {
                    // Reading the getter first means the setter also throws when the native demo
                    // type is unmapped; an equal value returns early without saving settings.
                    if (this.DemoEdition == value)
                    {
                        return;
                    }
                    
                    // The new edition is saved to user settings before it is applied to the native
                    // object, so a value other than Essential or Elite is saved and then rejected
                    // below.
                    Properties.Settings.Default.FilmPack5DemoEdition = value;
                    Properties.Settings.Default.Save();
                    switch (value)
                    {
                        case Edition.Essential:
                            // The assignment lambda yields the assigned value, so the generic
                            // overload runs and the write is done under activationLock.
                            this.GetActivationData(a => ((IFilmPack5Activation) a).DemoType = LandeZaFilmPack5Edition.Essential,
                                                   LandeZaFilmPack5Edition.Unknown);
                            break;

                        case Edition.Elite:
                            this.GetActivationData(a => ((IFilmPack5Activation) a).DemoType = LandeZaFilmPack5Edition.Elite,
                                                   LandeZaFilmPack5Edition.Unknown);
                            break;

                        default:
                            throw new NotSupportedException();
                    }
                }
            }

            public bool CanUpgrade
            {
                get
                {
                    // Same rule as version 4: activated, valid clock, Essential edition.
                    return this.IsClockValid && this.IsActivated && this.Edition == Edition.Essential;
                }
            }

            public bool IsActivationCodePrefixValid(string activationCode)
            {
                var productCode = GetProductCode(activationCode);
                var productVersion = GetProductVersion(activationCode);
                // The third character of the code must be 5, the major version.
                return productCode == Properties.Resources.FilmPackProductCode && productVersion == this.Version.Major;
            }

            public void ChangeDemoEditionAndReload(Edition newEdition)
            {
                // The edition is changed before Reload so the reload picks it up, and
                // LicenseUpdated is raised last so listeners see the new state.
                this.DemoEdition = newEdition;
                this.ActivationService.Reload();
                this.RaiseLicenseUpdated();
            }

            public void SwitchDemoEditionAndReload()
            {
                // Toggles between the two editions, e.g. Essential becomes Elite; any other
                // current value is switched to Essential.
                Edition newDemoEdition = this.DemoEdition == Edition.Essential ? Edition.Elite : Edition.Essential;
                this.ChangeDemoEditionAndReload(newDemoEdition);
            }

            #endregion
        }

        /// <summary>
        ///   An aggregated feature activation providing access to all versions of LandeZa FilmPack.
        /// </summary>
        [ExportModuleType]
        [ExportModuleType("FilmPackAllFeature", typeof(IActivableFeature))]
        [NotifyPropertyChanged]
        [AddINotifyPropertyChangedInterface]
        [PartCreationPolicy(CreationPolicy.Shared)]
        public class FilmPackAllFeature : AllFeatureBase<IFilmPackFeature, IFilmPack5Feature>, IUpgradableFeature
        {
            #region Constructors

            /// <summary>
            /// ImportMany collects every export of IFilmPackFeature, which here covers versions 2
            /// to 5; the separately imported version 5 feature serves as the testable one.
            /// </summary>
            [ImportingConstructor]
            public FilmPackAllFeature(IActivationService activationService,
                [ImportMany] IEnumerable<IFilmPackFeature> filmPackFeatures, IFilmPack5Feature testableFilmPackFeature)
                : base(activationService, filmPackFeatures, testableFilmPackFeature)
            {
            }

            #endregion

            #region IFeature Members

            public override string DisplayName
            {
                get
                {
                    // Falls back to the plain FilmPack resource name when no feature is found for
                    // the current activation code.
                    var currentFeature = this.GetFeatureFromActivationCode(this.ActivationCode);
                    return currentFeature != null ? currentFeature.DisplayName : Properties.Resources.LandeZaFilmPackDisplayName;
                }
            }

            public override bool IsActivated
            {
                get
                {
                    var currentFeature = this.GetFeatureFromActivationCode(this.ActivationCode);
                    // With no feature for the code, the aggregate counts as activated only if
                    // every imported feature is activated.
                    return currentFeature != null ? currentFeature.IsActivated : this.AllFeatures.All(x => x.IsActivated);
                }
            }

            public bool CanUpgrade
            {
                get
                {
                    // Both halves must hold: the version 5 feature is upgradable or not activated,
                    // and some feature is upgradable or not all are activated. An activated
                    // Essential version 5 with a valid clock satisfies both.
                    return (this.TestableFeature.CanUpgrade || !this.TestableFeature.IsActivated)
                           && (this.AllFeatures.Any(f => f.CanUpgrade) || !this.AllFeatures.All(x => x.IsActivated));
                }
            }

            #endregion

            #region ITestableFeature Members

            public string DemoDisplayName
            {
                // Built from the version 5 feature's name and major version, e.g. "<DisplayName>
                // 5".
                get { return string.Format("{0} {1}", this.TestableFeature.DisplayName, this.TestableFeature.Version.Major); }
            }

            public string DemoDisplayNameAndVersion
            {
                get { return this.TestableFeature.DisplayNameAndVersion; }
            }

            public Edition DemoEdition
            {
                // Forwards the version 5 getter, so it throws NotSupportedException when the
                // native demo type is unmapped.
                get { return this.TestableFeature.DemoEdition; }
            }

            public bool CanLaunchDemo
            {
                // A demo can start only when version 5 has no valid licence, the clock is valid,
                // and no demo is already running.
                get { return !this.TestableFeature.IsValid && this.TestableFeature.IsClockValid && !this.TestableFeature.IsDemo; }
            }

            public bool CanSwitchDemo
            {
                // Switching is offered only during a running, unexpired demo with a valid clock.
                get { return this.TestableFeature.IsDemo && !this.TestableFeature.IsExpired && this.TestableFeature.IsClockValid; }
            }

            public void SwitchDemoEdition()
            {
                // Toggles the version 5 demo edition, reloads the service and raises
                // LicenseUpdated on that feature.
                this.TestableFeature.SwitchDemoEditionAndReload();
            }

            #endregion
        }
    }
}
