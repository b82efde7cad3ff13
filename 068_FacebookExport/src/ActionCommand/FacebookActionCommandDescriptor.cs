/*
 * Builds an action that opens the Facebook album's web address once an upload session has ended
 * with at least one photo sent. The constructor unwraps the given progression through its chain of
 * decorators to reach the photo upload progression, then subscribes to its status changes. Each
 * status change recomputes CanPerformAction and raises CanPerformActionChanged only when the value
 * flips. Dispose removes the subscription, so the descriptor must be disposed to detach it from
 * the progression.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using Solvanex.Mvvm.Commands;
using FacebookExport.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Interfaces.ActionCommand;
using FacebookExport.Properties;
using LandeZa.OpticsPro.DopCommon.Helpers;
using Solvanex.Export.Common.Upload;
using PelveNex;
using LandeZa.OpticsPro.Interfaces;

namespace FacebookExport.ActionCommand
{
    class FacebookActionCommandDescriptor : IActionCommandDescriptor, IDisposable
    {
        private readonly IFacebookAlbum facebookAlbum;

        public event Action CanPerformActionChanged;

        internal FacebookActionCommandDescriptor(ImageSource icon, string tooltip, IProgression progression, IFacebookAlbum facebookAlbum)
        {
            if (icon == null)
                throw new ArgumentNullException("icon");
            if (string.IsNullOrEmpty(tooltip))
                throw new ArgumentNullException("tooltip");
            if (progression == null)
                throw new ArgumentNullException("progression");
            if (facebookAlbum == null)
                throw new ArgumentNullException("facebookAlbum");

            Icon = icon;
            ToolTip = tooltip;

            this.facebookAlbum = facebookAlbum;
            this.Command = new RelayCommand(Execute);
            // when we execute the command, the status is updated depending on hits stored in the provided progression
            this.progression = GetDecorated<PhotoUploadProgression>(progression);

            // CanPerformAction is not computed here, so it stays false until the first status
            // change, even if the session has already ended.
            RegisterEvents();
        }

        private void Execute(object parameter)
        {
            // The URL is read when the command runs, not when the descriptor is built; the command
            // parameter is ignored.
            SingletonProviderBase<ProcessHelper, ProcessHelper>.Instance.TryStart(this.facebookAlbum.GetUrl().ToString(), null);
        }

        public bool CanPerformAction { get; private set; }
        public ImageSource Icon { get; private set; }
        public string ToolTip { get; private set; }
        public ICommand Command { get; private set; }

        /// <summary>
        /// Recurses through nested decorators down to the first progression that is not a
        /// decorator, then casts it with as, so a progression of another type yields null.
        /// </summary>
        protected T GetDecorated<T>(IProgression progression)
            where T : class
        {
            if (progression is IDecorator<IProgression>)
            {
                var decorator = (IDecorator<IProgression>)progression;
                return GetDecorated<T>(decorator.Decorated);
            }
            else
            {
                return progression as T;
            }
        }
        private readonly PhotoUploadProgression progression;

        public void Dispose()
        {
            UnregisterEvents();
        }

        private void UpdateCanPerformAction()
        {
            // Example: status Finished with FinishedWithoutErrorsCount 3 enables the action, while
            // Cancelled with a count of 0 keeps it disabled.
            var sessionFinished = this.progression.Status == ProgressionStatus.Error
                                  || this.progression.Status == ProgressionStatus.Cancelled
                                  || this.progression.Status == ProgressionStatus.Finished;
            var atLeastOneSent = this.progression.FinishedWithoutErrorsCount > 0;
            var canPerformAction = (sessionFinished && atLeastOneSent);
            
            // Comparing with the stored value means listeners are notified only on real changes,
            // not on every status event.
            if (canPerformAction != this.CanPerformAction)
            {
                this.CanPerformAction = canPerformAction;
                RaiseCanPerformActionChanged();
            }
        }
        private void RegisterEvents()
        {
           this.progression.ProgressionStatusChanged += OnProgressionStatusChanged;
        }
        private void UnregisterEvents()
        {
            this.progression.ProgressionStatusChanged -= OnProgressionStatusChanged;
        }

        private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus status)
        {
            UpdateCanPerformAction();
        }

        private void RaiseCanPerformActionChanged()
        {
            // Without this null check, raising the event with no subscribers would throw.
            if (this.CanPerformActionChanged != null)
                this.CanPerformActionChanged();
        }
    }
}
