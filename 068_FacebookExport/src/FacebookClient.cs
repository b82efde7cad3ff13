/*
 * Loads albums on a background task and reports the outcome through the AlbumsLoaded event instead
 * of through the returned task. GetAlbumsAsync starts GetAlbum, which asks the connector held by
 * the base class for albums. GetAlbum then raises the event with either the albums or the caught
 * exception, leaving the other argument null.
 */
using LandeZa.OpticsPro.Interfaces.Helpers;
using Facebook;
using FacebookExport.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Solvanex.Export.Common.Upload;
using FacebookExport.Upload;

namespace FacebookExport
{
    /// <summary>
    /// NonShared makes the composition container supply a fresh instance for each import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class FacebookClient : PhotoUploadClient<FacebookConnector>, IFacebookClient
    {
        /// <summary>
        /// The connector restores the token saved by an earlier sign-in.
        /// </summary>
        public FacebookClient(INetworkConnectionHelper networkConnectionHelper)
            : base(() => new FacebookConnector(networkConnectionHelper))
        {
        }

        #region Events

        public event Action<IEnumerable<IFacebookAlbum>, Exception> AlbumsLoaded;

        #endregion

        #region Methods

        /// <summary>
        /// Connector errors do not fault the returned task, because GetAlbum catches them and
        /// passes them to the event.
        /// </summary>
        public Task GetAlbumsAsync()
        {
            return Task.Factory.StartNew(this.GetAlbum);
        }

        private void GetAlbum()
        {
            IEnumerable<IFacebookAlbum> photoAlbums = null;
            Exception exception = null;

            try
            {
                 photoAlbums = this.photoUploadConnector.GetAlbums();
            }
            catch (Exception e)
            {
                exception = e;
            }

            this.RaiseAlbumsLoaded(photoAlbums, exception);
        }

        private void RaiseAlbumsLoaded(IEnumerable<IFacebookAlbum> albums, Exception exception)
        {
            // Copying to a local stops a handler removed between the null check and the call from
            // causing a null invocation.
            var handler = this.AlbumsLoaded;
            if (handler != null)
            {
                handler(albums, exception);
            }
        }

        #endregion
    }
}
