/*
 * Runs the activation and trial dialogs of a feature. ShowDialog connects the view model's events
 * to the shop link, AskTrial and Activate, then blocks until the dialog closes. Activate checks
 * the code, asks the web service in the background and, once the answer is back on the UI thread,
 * does one of three things: it saves the licence, it shows an error, or, after a connection
 * failure, it moves to the offline activation. The offline activation writes a request file and
 * reads back the licence file. Trial answers go through ReportTrial, which FilmPack 5's dialogs
 * share. Every message goes through Show, whose optional action runs once the user dismisses the
 * message, and that is how dialogs close after a success.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Messaging;
using LandeZa.OpticsPro.Activation.ActivationWS;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.LocalizationHelpers;
using PelveNex.UI;
using Solvanex.Mvvm.DialogBox;

namespace LandeZa.OpticsPro.Activation.UI
{
    /// <summary>
    /// The activation and trial dialogs of the features: the activation code, the trial and the
    /// shop in <see cref="TryActivateDialog"/>, the trial registration in <see cref="RegisterDialog"/>
    /// and, when the activation server can't be reached, the offline activation in
    /// <see cref="ManualActivationDialog"/>.
    /// </summary>
    public class ActivationUI : IActivableFeatureUI, ITestableFeatureUI
    {
        /// <summary>
        /// Opened by the buy button through Process.Start.
        /// </summary>
        private const string ShopUrl = "http://www.shop.example/order";

        public bool ShowActivationDialog(IActivableFeature feature, Window owner)
        {
            // Here the owner is a WPF window; the demo path only has a native handle, so it sets
            // the owner through WindowInteropHelper instead.
            var dialog = new TryActivateDialog { Owner = owner };
            var viewModel = (TryActivateDialogViewModel)dialog.DataContext;
            // Activation only: the trial part is hidden.
            viewModel.DisplayOptions = TryActivateDialogViewModel.TryActivateDisplayOptions.ActivateSelected;

            // No testable feature is passed, so AskTrial returns without doing anything if the
            // trial button is raised.
            return ShowDialog(dialog, viewModel, feature, null);
        }

        public bool ShowStartDemoDialog(ITestableFeature testableFeature, IntPtr ownerHandle)
        {
            var dialog = new TryActivateDialog();
            new WindowInteropHelper(dialog).Owner = ownerHandle;
            var viewModel = (TryActivateDialogViewModel)dialog.DataContext;
            // A feature with no trial length (zero total days) leaves the dialog's own day values
            // untouched.
            if (testableFeature.TotalDays > 0)
            {
                viewModel.TrialRemainingDays = testableFeature.RemainingDays;
                viewModel.TrialTotalDays = testableFeature.TotalDays;
            }

            viewModel.TrialExpired = testableFeature.IsExpired;
            if (testableFeature.IsExpired)
            {
                // No trial left: the activation is offered instead.
                viewModel.DisplayOptions = TryActivateDialogViewModel.TryActivateDisplayOptions.ShowTrialPart | TryActivateDialogViewModel.TryActivateDisplayOptions.ActivateSelected;
            }

            // The as-cast gives null for a feature that cannot be activated, and Activate then
            // returns without asking the server.
            return ShowDialog(dialog, viewModel, testableFeature as IActivableFeature, testableFeature);
        }

        /// <summary>
        /// Reports the answer to a trial request in the dialog of <paramref name="viewModel"/>; on
        /// success the trial licence is saved and <paramref name="succeeded"/> runs after the
        /// message.
        /// </summary>
        internal static void ReportTrial(CommonViewModel viewModel, ITestableFeature feature, ErrorType returnCode, Exception exception,
                                         ILicenseRequestInfo licenseRequestInfo, string base64License, Action succeeded)
        {
            // Turned off first, so the dialog never stays busy, whichever branch follows.
            viewModel.SetProcessing(false);
            string message;
            switch (returnCode)
            {
                case ErrorType.NoError:
                    try
                    {
                        // If saving or building the message throws, the exception text is shown as
                        // an error and succeeded never runs, so the dialog stays open.
                        feature.SaveLicenseAndReload(base64License, licenseRequestInfo);
                        message = ActivationHelper.Instance.GetTrialMessage(feature);
                    }
                    catch (Exception e)
                    {
                        Show(viewModel, e.Message, true, null);
                        return;
                    }

                    // Only this path runs succeeded, and it runs once the user dismisses the
                    // information message.
                    Show(viewModel, message, false, succeeded);
                    return;

                case ErrorType.EmailWrongFormat:
                    message = LocalizedEnumConverter.GetEnumDescription(TrialMessages.MailBadAddress);
                    break;

                case ErrorType.TrialExpired:
                    message = LocalizedEnumConverter.GetEnumDescription(TrialMessages.TrialExpired);
                    break;

                case ErrorType.GeneralError:
                    // A WebException means the server could not be reached. Other exceptions, and
                    // a GeneralError returned by the service itself (exception null, shown as
                    // "N/A"), give the unknown-error text with e.g. "GeneralError (Exception:
                    // message)".
                    message = exception is System.Net.WebException
                                  ? LocalizedEnumConverter.GetEnumDescription(TrialMessages.ServerConnectionFailed)
                                  : string.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.UnknownError),
                                                  string.Format("{0} (Exception: {1})", returnCode, exception == null ? "N/A" : exception.Message));
                    break;

                default:
                    // Codes such as SerialWrong or MaxActivationReached are shown through their
                    // enum name in the unknown-error text.
                    message = string.Format(LocalizedEnumConverter.GetEnumDescription(TrialMessages.UnknownError), returnCode);
                    break;
            }

            Show(viewModel, message, true, null);
        }

        private static bool ShowDialog(TryActivateDialog dialog, TryActivateDialogViewModel viewModel, IActivableFeature activableFeature, ITestableFeature testableFeature)
        {
            // Each handler receives the view model that raised it; closing with false makes
            // ShowDialog return false.
            viewModel.CancelDialog += vm => vm.CloseDialog(false);
            viewModel.BuyDialog += vm => Process.Start(ShopUrl);
            viewModel.TryDialog += vm => AskTrial(vm, testableFeature);
            // The code typed in the dialog's activation code control wins; the view model's code
            // is used only when that control's value is null.
            viewModel.ActivateDialog += vm => Activate(vm, activableFeature, dialog.ActivationCode.ActivationCode ?? vm.ActivationCode);
            // The button click is routed to the view model's command rather than handled here, so
            // the activation runs through the command's own logic.
            dialog.ActivateButton.Click += (sender, e) => viewModel.ActivateCommand.Execute(null);

            // While the dialog is open, the web service callbacks posted to the UI context still
            // run and can close it.
            bool? result = dialog.ShowDialog();
            viewModel.Cleanup();
            // A null result (closed without a result) counts as false.
            return result == true;
        }

        private static void AskTrial(TryActivateDialogViewModel viewModel, ITestableFeature feature)
        {
            if (feature == null)
            {
                return;
            }

            // The handler is attached to the register dialog's view model that this call returns.
            RegisterDialogViewModel register = viewModel.ShowRegisterTrialDialog();
            register.ValidateDialog += vm =>
            {
                // The register dialog's view model is the user state, and ReportTrial turns its
                // busy state off.
                vm.SetProcessing(true);
                ActivationHelper.Instance.AskDemoLicenseAsync(
                    feature.GetLicenseRequestInfoDemo(vm.Email, vm.CountryCode, vm.SubscribeNewsletter),
                    (returnCode, exception, request, license, state) => ReportTrial(vm, feature, returnCode, exception, request, license, () =>
                    {
                        // On success the register dialog closes first, then the try-or-activate
                        // dialog, both with true.
                        vm.CloseDialog(true);
                        viewModel.CloseDialog(true);
                    }),
                    vm);
            };
        }

        private static void Activate(TryActivateDialogViewModel viewModel, IActivableFeature feature, string activationCode)
        {
            // Null when ShowStartDemoDialog got a feature that cannot be activated.
            if (feature == null)
            {
                return;
            }

            // A code whose product or version isn't this feature's is refused before asking the
            // server.
            if (string.IsNullOrEmpty(activationCode) || !feature.IsActivationCodePrefixValid(activationCode))
            {
                Show(viewModel, ActivationMessages.SerialWrong, true, null);
                return;
            }

            viewModel.SetProcessing(true);
            // The answer is handled on the UI thread that started the request.
            ActivationHelper.Instance.AskLicenseAsync(feature.GetLicenseRequestInfo(activationCode), (returnCode, exception, request, license, state) =>
            {
                viewModel.SetProcessing(false);
                switch (returnCode)
                {
                    case ErrorType.NoError:
                        // The same view model is passed twice because, online, the message and the
                        // closing both belong to the try-or-activate dialog.
                        SaveLicense(viewModel, viewModel, feature, () => feature.SaveLicenseAndReload(license, request));
                        break;

                    case ErrorType.SerialWrong:
                        Show(viewModel, ActivationMessages.SerialWrong, true, null);
                        break;

                    case ErrorType.MaxActivationReached:
                        Show(viewModel, ActivationMessages.MaxActivationReached, true, null);
                        break;

                    case ErrorType.NeedCDLicense:
                        Show(viewModel, ActivationMessages.NeedCDLicense, true, null);
                        break;

                    case ErrorType.GeneralError:
                        if (exception is System.Net.WebException)
                        {
                            // The server can't be reached: the activation goes on offline.
                            Show(viewModel, ActivationMessages.ServerConnectionFailed, true, () => ActivateOffline(viewModel, feature, activationCode));
                        }
                        else
                        {
                            // Other failures, e.g. a SOAP fault, end the attempt without an
                            // offline path.
                            Show(viewModel, ActivationMessages.ActivationFailed, true, null);
                        }

                        break;

                    default:
                        // Codes not expected here, such as EmailWrongFormat or TrialExpired, get
                        // the generic failure message.
                        Show(viewModel, ActivationMessages.ActivationFailed, true, null);
                        break;
                }
            }, viewModel);
        }

        /// <summary>
        /// The offline activation: the user saves the licence request to a file, sends it from a
        /// connected computer, then loads the licence file received.
        /// </summary>
        private static void ActivateOffline(TryActivateDialogViewModel viewModel, IActivableFeature feature, string activationCode)
        {
            ManualActivationDialogViewModel manual = viewModel.ShowManualActivationDialog();
            // The request is built once and shared by the export and the import, so the licence is
            // saved against the same request that was written out.
            IActivationLicenseRequestInfo request = feature.GetLicenseRequestInfoManual(activationCode);
            manual.ActivationCode = activationCode;
            // The suggested file name is the product name and version joined by an underscore,
            // e.g. "P_5" for name "P" and version "5".
            manual.ExportLicenseRequestDialog += (sender, e) => manual.ShowExportLicenseRequestDialog(string.Format("{0}_{1}", request.ProductName, request.ProductVersion));
            manual.ImportLicenseFileDialog += (sender, e) => manual.ShowImportLicenseDialog();
            manual.ExportLicenseRequestFileSelected += (vm, path) =>
            {
                try
                {
                    // A write failure comes back wrapped with a localized message; it is shown as
                    // an error and the manual dialog stays open for another try.
                    ActivationHelper.Instance.DumpLicenseRequestToFile(request, path);
                }
                catch (Exception e)
                {
                    Show(vm, e.Message, true, null);
                }
            };
            // The licence file is read as text. The try-or-activate view model is passed as the
            // second dialog, so a success closes the manual dialog and then that one.
            manual.ImportLicenseFileSelected += (vm, path) =>
                SaveLicense(vm, viewModel, feature, () => feature.SaveLicenseAndReload(File.ReadAllText(path), request));
        }

        /// <summary>
        /// Saves the licence received and reloads; the feature must then be activated, otherwise
        /// the licence is reported as invalid.
        /// </summary>
        private static void SaveLicense(CommonViewModel viewModel, CommonViewModel tryViewModel, IActivableFeature feature, Action save)
        {
            try
            {
                // Any failure while saving is shown as an error, and neither dialog closes.
                save();
            }
            catch (Exception e)
            {
                Show(viewModel, e.Message, true, null);
                return;
            }

            // Checked after the reload, so a licence that saves but does not activate this feature
            // is reported as the wrong file.
            if (!feature.IsActivated)
            {
                Show(viewModel, ActivationMessages.WrongLicenseFile, true, null);
                return;
            }

            // The localized text takes the feature's display name as its first placeholder.
            Show(viewModel, string.Format(LocalizedEnumConverter.GetEnumDescription(ActivationMessages.ActivationDone), feature.DisplayName), false, () =>
            {
                // On the online path both view models are the same dialog.
                viewModel.CloseDialog(true);
                tryViewModel.CloseDialog(true);
            });
        }

        private static void Show(CommonViewModel viewModel, ActivationMessages message, bool isError, Action closed)
        {
            // The enum value's localized description is the text shown.
            Show(viewModel, LocalizedEnumConverter.GetEnumDescription(message), isError, closed);
        }

        private static void Show(CommonViewModel viewModel, string message, bool isError, Action closed)
        {
            // Only an Ok button is offered, and the closed action runs whatever result comes back.
            viewModel.ShowMessage(new LandeZaDialogMessage(message, LandeZaMessageBoxButton.Ok, isError ? LandeZaMessageBoxImage.Error : LandeZaMessageBoxImage.Information, result =>
            {
                if (closed != null)
                {
                    closed();
                }
            }));
        }
    }
}
