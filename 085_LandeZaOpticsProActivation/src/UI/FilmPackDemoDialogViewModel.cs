/*
 * Backs the demo dialog: three relay commands each raise a matching event carrying this view
 * model, so whoever subscribes decides what Cancel, Essential and Expert do. Title, SubTitle and
 * Icon raise change notifications when set, and SubTitle starts as the unformatted resource text
 * until a caller replaces it. Cleanup detaches every event subscriber.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Activation.Properties;
using GalaSoft.MvvmLight.Command;

namespace LandeZa.OpticsPro.Activation.UI
{
    public class FilmPackDemoDialogViewModel : CommonViewModel
    {
        #region Private fields

        private string title;
        private string subTitle = Resources.ChooseProductLaunchDemo;
        private ImageSource icon;
        #endregion Private fields

        #region Public events

        public event Action<FilmPackDemoDialogViewModel> CancelDemo;
        public event Action<FilmPackDemoDialogViewModel> EssentialDemo;
        public event Action<FilmPackDemoDialogViewModel> ExpertDemo;

        #endregion Public events

        #region Constructor
        public FilmPackDemoDialogViewModel()
        {
            // The lambdas read the event when the command runs, not when it is created, so
            // handlers subscribed after construction are still invoked.
            CancelCommand = new RelayCommand(() => OnCommandFired(CancelDemo));
            EssentialCommand = new RelayCommand(() => OnCommandFired(EssentialDemo));
            ExpertCommand = new RelayCommand(() => OnCommandFired(ExpertDemo));
        }
        #endregion Constructor

        #region Public properties
        public ICommand EssentialCommand { get; private set; }

        public ICommand ExpertCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public string Title
        {
            get { return title; }
            internal set
            {
                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string SubTitle
        {
            get { return subTitle; }
            internal set
            {
                subTitle = value;
                RaisePropertyChanged(() => SubTitle);
            }
        }

        public ImageSource Icon
        {
            get { return icon; }
            internal set
            {
                icon = value;
                RaisePropertyChanged(() => Icon);
            }
        }
        #endregion Public properties

        #region Public methods

        /// <summary>
        /// After clearing, the commands still exist but raise nothing, and the view model no longer
        /// holds references to its subscribers.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            CancelDemo = null;
            EssentialDemo = null;
            ExpertDemo = null;
        }

        #endregion Public methods

        #region Private and protected methods

        private void OnCommandFired(Action<FilmPackDemoDialogViewModel> handler)
        {
            Action<FilmPackDemoDialogViewModel> realHandler = handler;

            // With no subscriber the command silently does nothing.
            if (realHandler != null)
            {
                realHandler(this);
            }
        }

        #endregion Private and protected methods
    }
}
