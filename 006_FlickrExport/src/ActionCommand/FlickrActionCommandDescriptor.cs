/*
 * Supplies an icon, tooltip and command that passes the Flickr URL of the export's photo set to
 * the shared ProcessHelper once an upload run has ended. The constructor unwraps the given
 * progression down to its PhotoUploadProgression and subscribes to its status changes. Each change
 * recomputes CanPerformAction and raises CanPerformActionChanged only when the value flips.
 * Dispose removes that subscription.
 */
using Solvanex.Export.Interfaces.ActionCommand;
using Solvanex.Mvvm.Commands;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex;
using FlickrExport.Interfaces;
using System;
using System.Windows.Input;
using System.Windows.Media;
using Solvanex.Export.Common.Upload;
using LandeZa.OpticsPro.DopCommon.Helpers;

namespace FlickrExport.ActionCommand
{
    internal class FlickrActionCommandDescriptor : IActionCommandDescriptor
    {
        private readonly string photoSetName;
        private readonly IFlickrClient flickrClient;
        private readonly PhotoUploadProgression progression;

        /// <summary>
        /// Every argument except photoSetName is checked, and an empty tooltip counts as missing.
        /// RegisterEvents runs last because it subscribes on the progression field assigned just
        /// before it.
        /// </summary>
        internal FlickrActionCommandDescriptor(ImageSource icon, string tooltip, IProgression progression, IFlickrClient flickrClient, string photoSetName)
        {
            if (icon == null)
            {
                throw new ArgumentNullException(nameof(icon));
            }

            if (string.IsNullOrEmpty(tooltip))
            {
                throw new ArgumentNullException(nameof(tooltip));
            }

            if (progression == null)
            {
                throw new ArgumentNullException(nameof(progression));
            }

            if (flickrClient == null)
            {
                throw new ArgumentNullException(nameof(flickrClient));
            }

            Icon = icon;
            ToolTip = tooltip;
            this.photoSetName = photoSetName;
            this.flickrClient = flickrClient;
            Command = new RelayCommand(Execute);
            this.progression = GetDecorated<PhotoUploadProgression>(progression);
            RegisterEvents();
        }

        /// <summary>
        /// Unsubscribing drops the progression event's reference to this descriptor, so status
        /// changes no longer reach it.
        /// </summary>
        public void Dispose()
        {
            UnregisterEvents();
        }

        public event Action CanPerformActionChanged;
        public bool CanPerformAction { get; private set; }
        public ImageSource Icon { get; private set; }
        public string ToolTip { get; private set; }
        public ICommand Command { get; private set; }

        /// <summary>
        /// Follows IDecorator wrappers recursively through Decorated until it reaches a
        /// non-decorator, then casts that object with as, giving null when it is not a T. Example:
        /// a decorator around a decorator around a PhotoUploadProgression recurses twice and
        /// returns the inner object.
        /// </summary>
        protected T GetDecorated<T>(IProgression progression) where T : class
        {
            var decorator = progression as IDecorator<IProgression>;
            return decorator != null ? GetDecorated<T>(decorator.Decorated) : progression as T;
        }

        private void Execute(object parameter)
        {
            SingletonProviderBase<ProcessHelper, ProcessHelper>.Instance.TryStart(flickrClient.GetUrl(photoSetName), null);
        }

        /// <summary>
        /// True only when the run has ended (cancelled, finished or error) and at least one upload
        /// finished without errors. For example, Error with FinishedWithoutErrorsCount 2 gives
        /// true, while Finished with 0 gives false.
        /// </summary>
        private void UpdateCanPerformAction()
        {
            var isCompletedOrCanceled = progression.Status == ProgressionStatus.Cancelled ||
                                        progression.Status == ProgressionStatus.Finished ||
                                        progression.Status == ProgressionStatus.Error;
            var hasProcessedUpload = progression.FinishedWithoutErrorsCount > 0;
            var newValue = isCompletedOrCanceled && hasProcessedUpload;
            if (CanPerformAction != newValue)
            {
                CanPerformAction = newValue;
                RaiseCanPerformActionChanged();
            }
        }

        private void RegisterEvents()
        {
            progression.ProgressionStatusChanged += OnProgressionStatusChanged;
        }

        private void UnregisterEvents()
        {
            progression.ProgressionStatusChanged -= OnProgressionStatusChanged;
        }

        private void OnProgressionStatusChanged(IProgression sender, ProgressionStatus status)
        {
            UpdateCanPerformAction();
        }

        private void RaiseCanPerformActionChanged()
        {
            CanPerformActionChanged?.Invoke();
        }
    }
}
