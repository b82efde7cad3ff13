/*
 * View model behind the splash window and the about box. It exposes a frozen, culture-specific
 * background image and the progress values that SplashScreenService writes. Its list of splash
 * content modules is rebuilt when the activation service initializes or reloads, or when about-box
 * mode is switched on. Its close command works only in about-box mode and closes the window by
 * sending a CloseWindowMessage tokened with this view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PelveNex.ViewModel;
using PelveNex.Extensibility;
using Solvanex.Mvvm.DialogBox;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace LandeZa.OpticsPro.UI.Splash
{
    using Services = PelveNex.Extensibility.Services;
    internal class SplashScreenViewModel : ViewModelBase
    {
        private readonly ImageSource backgroundImage;
        private readonly IActivationService activationService;
        private readonly ICommand closeCommand;

        private IEnumerable<SplashScreenContentViewModel> splashScreenContents;

        private IOpticsProFeatureSplashScreenContent opticsProSplashScreenContent;

        private uint progressionCurrent;
        private uint progressionMaximum = 100;
        private bool showAsAboutBox;

        public SplashScreenViewModel()
        {
            backgroundImage = LoadBackgroundImage();
            // Outside the designer, both activation events rebuild the content list. In design
            // mode activationService stays null.
            if (!IsInDesignMode)
            {
                activationService = Services.Helper.ServiceLocator().GetModule<IActivationService>();
                activationService.Initialized += ActivationServiceReloaded;
                activationService.Reloaded += ActivationServiceReloaded;
            }
            closeCommand = new RelayCommand<object>(CloseDialog, CanCloseCommand);
        }

        public ICommand CloseCommand
        {
            get
            {
                return closeCommand;
            }
        }

        /// <summary>
        /// Enabled only in about-box mode, and then for a null parameter or a key event for Escape,
        /// Enter or Return. Any other key leaves it disabled.
        /// </summary>
        private bool CanCloseCommand(object data)
        {
            if (ShowAsAboutBox)
            {
                KeyEventArgs args = data as KeyEventArgs;
                if (args == null
                    || args.Key == System.Windows.Input.Key.Escape
                    || args.Key == System.Windows.Input.Key.Enter
                    || args.Key == System.Windows.Input.Key.Return)
                {
                    return true;
                }
            }
            return false;
        }

        private void CloseDialog(object data)
        {
            // SplashScreen registers for this message with its DataContext as token, so the window
            // bound to this view model sets DialogResult true and closes.
            Messenger.Default.Send(new CloseWindowMessage(true), this);
        }

        private BitmapSource LoadBackgroundImage()
        {
            // Picks the image by two-letter UI language, so "fr" gives Splash-fr.png. Freeze makes
            // the bitmap read-only and usable from other threads.
            string path = string.Format("pack://application:,,,/UI/Splash/Splash-{0}.png",
                Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
            var imageSource = new BitmapImage(new Uri(path));
            imageSource.Freeze();
            return imageSource;
        }

        public ImageSource BackgroundImage
        {
            get { return backgroundImage; }
        }

        public bool IsMainProductValid
        {
            get
            {
                // True while the field is still null, before the first rebuild, or when the
                // content reports valid.
                return opticsProSplashScreenContent == null || opticsProSplashScreenContent.IsValid;
            }
        }

        public IEnumerable<SplashScreenContentViewModel> SplashScreenContents
        {
            get
            {
                return splashScreenContents;
            }
        }

        public uint ProgressionMaximum
        {
            get { return progressionMaximum; }
            // Raises a notification on every set, even for an unchanged value.
            set
            {
                progressionMaximum = value;
                RaisePropertyChanged(() => ProgressionMaximum);
            }
        }

        public uint ProgressionCurrent
        {
            get { return progressionCurrent; }
            set
            {
                progressionCurrent = value;
                RaisePropertyChanged(() => ProgressionCurrent);
            }
        }

        public bool ShowAsAboutBox
        {
            get { return showAsAboutBox; }
            set { showAsAboutBox = value;
                if (showAsAboutBox)
                {
                    ActivationServiceReloaded();
                }
                RaisePropertyChanged(() => ShowAsAboutBox); }
        }

        private void ActivationServiceReloaded()
        {
            // The Select is deferred, so each enumeration of SplashScreenContents creates fresh
            // SplashScreenContentViewModel wrappers around the modules, ordered by Order.
            splashScreenContents = Services.Helper.ServiceLocator().GetModules<ISplashScreenContent>()
                .OrderBy(d => d.Order).Select(m => new SplashScreenContentViewModel(m));

            opticsProSplashScreenContent = Services.Helper.ServiceLocator().GetModule<IOpticsProFeatureSplashScreenContent>();

            Refresh();
        }

        /// <summary>
        /// Only the two derived properties are notified. Background image and progress are
        /// unaffected by a reload.
        /// </summary>
        private void Refresh()
        {
            RaisePropertyChanged(() => IsMainProductValid);
            RaisePropertyChanged(() => SplashScreenContents);
        }
    }
}
