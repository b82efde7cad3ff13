/*
 * Holds the album choice for the export dialog. LoadDataAsync only asks the client for albums. The
 * result comes back through the AlbumsLoaded event, is handled on the dispatcher, and becomes
 * either an error dialog or a sorted album list that always starts with a default album. The album
 * remembered from the previous export is reselected when it is present. The event handler attached
 * in the constructor stays attached until Cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using FacebookExport.Interfaces;
using FacebookExport.Utils;
using GalaSoft.MvvmLight.Messaging;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using FacebookExport.Models;

namespace FacebookExport.ViewModels
{
    internal class FacebookSettingsViewModel : ViewModelBase
    {
        #region construction

        public FacebookSettingsViewModel(IFacebookClient facebookClient, 
            IDispatcherHelper dispatcher, IFacebookAlbum lastSelectedAlbum, object messengerToken)
        {
            if (facebookClient == null)
            {
                throw new ArgumentNullException("facebookClient");
            }

            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.lastSelectedAlbum = lastSelectedAlbum;
            this.facebookClient = facebookClient;
            this.dispatcher = dispatcher;
            // Used only to address error messages, so they reach the owning dialog's recipients.
            this.messengerToken = messengerToken;

            RegisterEvents();
        }

        #endregion

        #region public properties

        public FacebookAlbumViewModel SelectedAlbum
        {
            get { return selectedAlbum; }
            set
            {
                if (selectedAlbum != value)
                {
                    selectedAlbum = value;
                    RaisePropertyChanged(() => SelectedAlbum);
                }
            }
        }

        public IEnumerable<FacebookAlbumViewModel> Albums
        {
            get { return albums; }
            // Unlike the other setters there is no equality check, so every assignment raises a
            // change.
            private set
            {
                albums = value;
                RaisePropertyChanged(() => Albums);
            }
        }

        public IEnumerable<string> PrivacyGroups { get; private set; }

        public string Privacy
        {
            get { return privacy; }
            set
            {
                if (privacy != value)
                {
                    privacy = value;
                    RaisePropertyChanged(() => Privacy);
                }
            }
        }
        #endregion

        #region IDisposable

        public override void Cleanup()
        {
            UnregisterEvents();
            base.Cleanup();
        }
        #endregion

        #region public methods

        public void LoadDataAsync()
        {
            // Returns without a result; the albums arrive later through OnAlbumsLoadCompleted.
            // Calling it again rebuilds the list and the selection.
            facebookClient.GetAlbumsAsync();
        }
        #endregion

        #region private methods

        private void HandleFacebookError(Exception exception)
        {
            Log.Helper.Facebook().Error(exception);

            var landeZaMessageBoxResult = new LandeZaDialogMessage(
                exception.Message,
                LandeZaMessageBoxButton.Ok,
                LandeZaMessageBoxImage.Error,
                null);
            Messenger.Default.Send(landeZaMessageBoxResult, messengerToken);
        }
        #endregion

        #region private event handling

        private void RegisterEvents()
        {
            facebookClient.AlbumsLoaded += OnAlbumsLoadCompleted;
        }

        private void UnregisterEvents()
        {
            facebookClient.AlbumsLoaded -= OnAlbumsLoadCompleted;
        }

        private void OnAlbumsLoadCompleted(IEnumerable<IFacebookAlbum> result, Exception exception)
        {
            // Handling is queued to the dispatcher so the bound properties change on its thread. A
            // non-null exception takes precedence over any result.
            dispatcher.DispatchAsync(
                () =>
                {
                    if (exception != null)
                    {
                        this.HandleFacebookError(exception);
                    }
                    else
                    {
                        this.InitializeAlbums(result);
                    }
                },
                DispatcherPriority.Normal);
        }
        #endregion

        #region private methods

        private void InitializeAlbums(IEnumerable<IFacebookAlbum> albums)
        {
            // Sorting on the negated test puts default albums first, because false sorts before
            // true, and then orders by name. For example, Trips, Art and a default album become
            // default, Art, Trips. When no default album exists, one with an empty name is
            // inserted at the front.
            var albumsList = albums.OrderBy(x => !(x is IFacebookDefaultAlbum)).ThenBy(x => x.Name).ToList();
            if (!albumsList.Any(x => x is IFacebookDefaultAlbum))
            {
                albumsList.Insert(0, new FacebookDefaultAlbum(string.Empty));
            }
            Albums = albumsList.Select(x => new FacebookAlbumViewModel(x)).ToArray();
            // The remembered album is found through the model's Equals; otherwise the first entry,
            // which is the default album, is chosen. First cannot fail because a default album is
            // always present.
            SelectedAlbum = Albums.FirstOrDefault(x => x.Model.Equals(lastSelectedAlbum)) ?? Albums.First();
        }
        #endregion

        private readonly IFacebookClient facebookClient;
        private readonly IDispatcherHelper dispatcher;
        private readonly IFacebookAlbum lastSelectedAlbum;
        private readonly object messengerToken;

        private string privacy;
        private IEnumerable<FacebookAlbumViewModel> albums;
        private FacebookAlbumViewModel selectedAlbum;
    }
}
