/*
 * Tests the licensing layer of an unlicensed install through the shared locator from
 * Program.Locator. Every feature is refused, every restriction gate stays shut, add-on palettes
 * are unavailable and the splash shows only an invalid main product line. One test builds features
 * by hand over a TestActivation to set a tampered clock, and two others check activation code
 * parsing and prefixes. The trial and offline tests write licence files into the service's
 * licences folder. AskTrial points the web-service setting at a URL, starts the asynchronous trial
 * request and blocks until the dialog message arrives through the default Messenger.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.ActivationWS;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.FeatureSplashContents;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Restrictions;
using LandeZa.OpticsPro.Activation.UI;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.LocalizationHelpers;
using Solvanex.Mvvm.DialogBox;
using Xunit;
using ActivationCodeModel = LandeZa.OpticsPro.Activation.ActivationCode.ActivationCode;

namespace DopActivation.Tests
{
    public class ActivationTests
    {
        [Fact]
        public void EveryFeatureOfAnUnlicensedCopyIsRefused()
        {
            var locator = Program.Locator;
            // These are the modules exported under the FeatureBase contract name; the main product
            // feature and the two add-on aggregates are joined to them below.
            var features = locator.GetModules<IFeature>("FeatureBase").ToList();
            // Registering another feature type in Program changes this count.
            Assert.Equal(9, features.Count);
            foreach (var feature in features.Concat(new IFeature[]
                     {
                         locator.GetModule<IOpticsProFeature>(), locator.GetModule<FilmPackAllFeature>(), locator.GetModule<ViewPointAllFeature>()
                     }))
            {
                // The feature's DisplayName is the failure message, so a broken case names its
                // feature.
                Assert.False(feature.IsValid, feature.DisplayName);
                // An unlicensed copy is refused for lacking a licence, not because of the clock.
                Assert.True(feature.IsClockValid);
                var activable = (IActivableFeature)feature;
                Assert.False(activable.IsActivated);
                Assert.True(string.IsNullOrEmpty(activable.ActivationCode));
                // Only features that also expose trial state get these checks: no trial, already
                // expired, with zero days left.
                var testable = feature as ITestableFeature;
                if (testable != null)
                {
                    Assert.False(testable.IsDemo);
                    Assert.True(testable.IsExpired);
                    Assert.Equal(0u, testable.RemainingDays);
                }
            }

            // Without a licence the main product feature reports no edition.
            Assert.Equal(Edition.None, locator.GetModule<IOpticsProFeature>().Edition);
            // No licence and no running trial: a trial may be asked for, but not switched.
            var filmPack = locator.GetModule<FilmPackAllFeature>();
            Assert.True(filmPack.CanLaunchDemo);
            Assert.False(filmPack.CanSwitchDemo);
            Assert.True(locator.GetModule<ViewPointAllFeature>().CanLaunchDemo);
        }

        [Fact]
        public void GatesOfAnUnlicensedCopyStayLocked()
        {
            Assert.False(Program.Locator.GetModule<IOpticsProEliteFeature>().IsActivated);
            // A null camera body with a JPEG file is refused, and so is each named filter, colour
            // mode, rendering, grain option and preset below.
            Assert.False(CameraBodyRestriction.Instance.IsBodyAllowed(null, FileFormat.FileFormatJPEG));
            Assert.False(ColorFilterRestriction.Instance.IsFilterAllowed("Red"));
            // The allowed lists are empty rather than null.
            Assert.Empty(ColorFilterRestriction.Instance.AllowedFilters);
            Assert.False(ColorModeStyleRestriction.Instance.IsColorModeAllowed("BlackAndWhite"));
            Assert.False(ColorRenderingRestriction.Instance.IsColorRenderingAllowed("Original"));
            Assert.Empty(ColorRenderingRestriction.Instance.AllowedRawColorRenderings);
            Assert.False(GrainRenderingRestriction.Instance.IsGrainRenderingAllowed("RawOnly"));
            Assert.False(PresetRestriction.Instance.IsPresetAllowed("FilmPack", "Elite"));
        }

        [Fact]
        public void PalettesOfUnlicensedAddOnsAreUnavailable()
        {
            // As the palette menu and the fine-tune frame ask it.
            var checker = Program.Locator.GetModule<ICorrectionTypeAvailabilityChecker>();
            Assert.False(checker.IsAvailable(CorrectionType.FilmPack));
            Assert.False(checker.IsAvailable(CorrectionType.ViewPoint));
            // A palette that is not tied to an add-on stays available.
            Assert.True(checker.IsAvailable(CorrectionType.Light));
        }

        [Fact]
        public void SplashOfAnUnlicensedCopyShowsAnInvalidProductAndNoOtherLine()
        {
            // As the splash screen reads them.
            var contents = Program.Locator.GetModules<ISplashScreenContent>().OrderBy(c => c.Order).ToList();
            var opticsPro = Program.Locator.GetModule<IOpticsProFeatureSplashScreenContent>();
            Assert.False(opticsPro.IsValid);
            // Compared by type, so the check holds whether or not the locator hands out one shared
            // instance.
            Assert.Same(opticsPro.GetType(), contents[0].GetType());
            // The text comes from TestProductDescription.ProductNameAndInternalVersion, and an
            // invalid product line has no description.
            Assert.Equal("OpticsPro 9.1.0 (42)", contents[0].DisplayName);
            Assert.Null(contents[0].Description);
            // Eight matches the splash content types that Program registers, and every line after
            // the main product line is hidden.
            Assert.Equal(8, contents.Count);
            Assert.All(contents.Skip(1), c => Assert.False(c.Visible, c.GetType().Name));
        }

        [Fact]
        public void ClockTamperingInvalidatesEvenAnActivatedProduct()
        {
            var service = (ActivationService)Program.Locator.GetModule<IActivationService>();
            // The licence is activated, valid and elite, but its clock is flagged invalid.
            var tampered = new TestActivation { IsActivated = true, IsValid = true, IsElite = true, IsClockInvalid = true, ActivationCode = "0051-2345-6789-ABCD-EFGH" };
            // Both read the one OpticsPro licence, as in the program.
            var feature = new OpticsProAllFeature(service, new OpticsProFeature(tampered, service), new OpticsProVPBundleFeature(tampered, service));
            var content = new OpticsProFeatureSplashContent(feature, new TestProductDescription());

            // The clock flag alone makes the splash line invalid and replaces its description with
            // the clock tampering text.
            Assert.False(content.IsValid);
            Assert.Equal(LandeZa.OpticsPro.Activation.Properties.Resources.ClockTampering_InvalidLicense, content.Description);
        }

        [Fact]
        public void ActivationCodeOfAnotherProductOrVersionIsRefused()
        {
            var opticsPro = Program.Locator.GetModule<IOpticsProFeature>();
            // Product "00", version digit = major version (9) - 4.
            Assert.True(opticsPro.IsActivationCodePrefixValid("0051-2345-6789-ABCD-EFGH"));
            Assert.False(opticsPro.IsActivationCodePrefixValid("0151-2345-6789-ABCD-EFGH"));
            Assert.False(opticsPro.IsActivationCodePrefixValid("0061-2345-6789-ABCD-EFGH"));
            Assert.False(Program.Locator.GetModule<FilmPackAllFeature>().IsActivationCodePrefixValid("0051-2345-6789-ABCD-EFGH"));
        }

        [Fact]
        public void ActivationCodeNeedsFiveGroupsOfFourLettersOrDigits()
        {
            var code = new ActivationCodeModel();
            // Twenty characters are split into five groups of four joined by hyphens.
            code.SetActivationCode("AB12CD34EF56GH78IJ90");
            Assert.Equal("AB12-CD34-EF56-GH78-IJ90", code.Code);
            // Index 4 is the fifth group; with only three characters there it no longer forms a
            // full code, so Code reads null.
            code[4] = "IJ9";
            Assert.Null(code.Code);
        }

        [Fact]
        public void TrialLicenceFromTheServiceIsSavedUnderTheLicencesFolder()
        {
            var feature = Program.Locator.GetModule<IFilmPack5Feature>();
            var service = Program.Locator.GetModule<IActivationService>();
            // The folder may not exist yet; an older version 4 licence of the same add-on is
            // written first.
            Directory.CreateDirectory(service.LicensesFolderPath);
            string older = Path.Combine(service.LicensesFolderPath, "FilmPack_4_20200101_000000.lic");
            File.WriteAllText(older, "older");
            byte[] licence = Encoding.ASCII.GetBytes("a licence the stand-in refuses");

            // The server answers the demo call with no error and the licence as Base 64.
            using (var server = new SoapServer("AskDemo", "NoError", Convert.ToBase64String(licence)))
            {
                var register = new RegisterDialogViewModel();
                string message = AskTrial(feature, register, server.Url);

                // The request carries product, version and host id, plus the e-mail address that
                // AskTrial passes.
                Assert.Contains("(Demo Request - Product: FilmPack - Version: 5 - HostId: ", server.Request);
                Assert.Contains("5.1@trial.example", server.Request);
                // Success is reported with the feature's own trial message.
                Assert.Equal(ActivationHelper.Instance.GetTrialMessage(feature), message);
            }

            // Exactly one file is left, the new version 5 licence named with date and time digits,
            // so the older version 4 file is gone.
            string saved = Directory.GetFiles(service.LicensesFolderPath).Single();
            Assert.Matches(@"^FilmPack_5_\d{8}_\d{6}\.lic$", Path.GetFileName(saved));
            // The bytes on disk are the decoded licence, not the Base 64 text the server sent.
            Assert.Equal(licence, File.ReadAllBytes(saved));
            // Saved and reloaded, but the licence server still grants nothing.
            Assert.False(feature.IsValid);
        }

        [Fact]
        public void OfflineActivationSavesTheLicenceFileReceivedAsText()
        {
            var feature = Program.Locator.GetModule<IFilmPack5Feature>();
            var service = (ActivationService)Program.Locator.GetModule<IActivationService>();
            // The manual request text holds product, version, the manager's host id and the
            // activation code, in that order.
            var request = feature.GetLicenseRequestInfoManual("AB12-CD34-EF56-GH78-IJ90");
            Assert.Equal("(Product: FilmPack - Version: 5 - HostId: " + service.FeatureManager.GetHostId() + " - ActivationCode: AB12-CD34-EF56-GH78-IJ90)",
                         request.LicenseRequest);

            // Not Base 64: written as given.
            const string licence = "-----BEGIN LICENCE-----\nFilmPack 5\n-----END LICENCE-----";
            feature.SaveLicenseAndReload(licence, request);

            // The file is found by name pattern, and its text is the licence exactly as given.
            string saved = Directory.GetFiles(service.LicensesFolderPath, "FilmPack_5_*.lic").Single();
            Assert.Equal(licence, File.ReadAllText(saved));
        }

        [Fact]
        public void UnreachableServiceIsReportedAsAConnectionFailure()
        {
            var feature = Program.Locator.GetModule<IFilmPack5Feature>();
            // Binding to port 0 and then stopping yields a port number with nothing listening on
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string message = AskTrial(feature, new RegisterDialogViewModel(), "http://127.0.0.1:" + port + "/activation/WSActivation.asmx");

            // A refused connection is shown as the localized ServerConnectionFailed text.
            Assert.Equal(LocalizedEnumConverter.GetEnumDescription(TrialMessages.ServerConnectionFailed), message);
        }

        /// <summary>
        /// Asks the service at <paramref name="url"/> for a FilmPack 5 trial as the trial dialog
        /// does, and returns the message the dialog would show.
        /// </summary>
        private static string AskTrial(IFilmPack5Feature feature, CommonViewModel dialog, string url)
        {
            // The settings entry under this key is replaced by the URL so the service call goes
            // there, and it stays replaced for later tests.
            LandeZa.OpticsPro.Activation.Properties.Settings.Default["DopActivation_ActivationWS_Activation"] = url;
            string message = null;
            var shown = new ManualResetEventSlim();
            // The dialog is both recipient and token, so only messages sent for this dialog are
            // caught; the handler keeps the text and releases the wait.
            Messenger.Default.Register<LandeZaDialogMessage>(dialog, dialog, m => { message = m.Content; shown.Set(); });
            try
            {
                // The callback hands the outcome to ReportTrial, whose dialog message ends the
                // wait below.
                ActivationHelper.Instance.AskDemoLicenseAsync(feature.GetLicenseRequestInfoDemo("5.1@trial.example", "FR", false),
                    (returnCode, exception, request, license, state) =>
                        ActivationUI.ReportTrial(dialog, feature, returnCode, exception, request, license, null), dialog);
                // The 30-second limit turns a missing message into a test failure instead of a
                // hang.
                Assert.True(shown.Wait(TimeSpan.FromSeconds(30)));
                return message;
            }
            finally
            {
                // Unregistering keeps this handler from catching messages of later calls that use
                // the same dialog.
                Messenger.Default.Unregister(dialog);
            }
        }
    }
}
