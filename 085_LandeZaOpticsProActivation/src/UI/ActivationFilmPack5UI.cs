/*
 * Shows FilmPack 5's dialogs: activation goes to the shared ActivationUI dialog, while the trial
 * opens a choice of edition. Each edition button stores that edition on the feature and asks the
 * web service for a trial licence through ActivationHelper. The answer comes back on the UI thread
 * to ActivationUI.ReportTrial, which saves the licence and, on success, closes the choice dialog
 * with true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// <summary>
    /// The dialogs of FilmPack 5: the shared activation dialog, and a trial of the Essential or
    /// the Elite edition chosen in <see cref="FilmPackDemoDialog"/>.
    /// </summary>
    internal class ActivationFilmPack5UI : IActivableFeatureUI, ITestableFeatureUI
    {
        /// <summary>
        /// Resolved from the service locator when the object is built; only StartDemo reads it, for
        /// the version that goes into the trial address.
        /// </summary>
        private readonly IDopProductDescription productDescription = Services.Helper.ServiceLocator().GetModule<IDopProductDescription>();

        public bool ShowActivationDialog(IActivableFeature activableFeature, Window owner)
        {
            return new ActivationUI().ShowActivationDialog(activableFeature, owner);
        }

        public bool ShowStartDemoDialog(ITestableFeature testableFeature, IntPtr ownerHandle)
        {
            // A feature that is not FilmPack 5 gets false at once, and no dialog is shown.
            var feature = testableFeature as IFilmPack5Feature;
            if (feature == null)
            {
                return false;
            }

            var demoWindow = new FilmPackDemoDialog();
            var viewModel = (FilmPackDemoDialogViewModel)demoWindow.DataContext;
            viewModel.Title = Services.Helper.MainWindow().Title;
            viewModel.SubTitle = string.Format(Resources.ChooseProductLaunchDemo, feature.DisplayName);
            viewModel.Icon = new BitmapImage(new Uri("pack://application:,,,/Dictionaries/Resources/ico_interrogation.png"));
            // The Expert button maps to Edition.Elite, which is how the editions are named in the
            // licensing code.
            viewModel.EssentialDemo += vm => StartDemo(vm, feature, Edition.Essential);
            viewModel.ExpertDemo += vm => StartDemo(vm, feature, Edition.Elite);
            viewModel.CancelDemo += vm => vm.CloseDialog(false);
            new WindowInteropHelper(demoWindow).Owner = ownerHandle;
            demoWindow.ShowDialog();
            viewModel.Cleanup();

            // A DialogResult left null counts as success; the cancel handler closes with false and
            // a saved trial closes with true.
            return demoWindow.DialogResult.GetValueOrDefault(true);
        }

        /// <summary>
        /// Asks for a trial of the chosen edition, with a fixed address derived from the product
        /// version, so no e-mail is asked for.
        /// </summary>
        private void StartDemo(FilmPackDemoDialogViewModel viewModel, IFilmPack5Feature feature, Edition edition)
        {
            // The busy state lasts until ReportTrial turns it off, whatever the answer is.
            viewModel.SetProcessing(true);
            // The edition is stored on the feature before the request info is built from it.
            feature.DemoEdition = edition;
            // The language is the current culture's two-letter code in upper case, e.g. "FR" for
            // French, and the newsletter flag is always false here.
            var requestInfo = feature.GetLicenseRequestInfoDemo(productDescription.ProductDisplayVersion + "@trial.example",
                                                                CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper(), false);
            // The view model is the user state, and the callback runs on the synchronization
            // context captured by this call, so ReportTrial can safely touch the dialog.
            ActivationHelper.Instance.AskDemoLicenseAsync(requestInfo, (returnCode, exception, request, license, state) =>
                ActivationUI.ReportTrial(viewModel, feature, returnCode, exception, request, license, () => viewModel.CloseDialog(true)), viewModel);
        }
    }
}
