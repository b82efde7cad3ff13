/*
 * Flickr client contract. Photo set and tag loads, and sign-in, report back through events. The
 * load events pass the loaded collection together with a FlickrException.
 */
using Solvanex.Export.Common.Interfaces.Upload;
using FlickrNet;
using System;
using FlickrException = FlickrExport.Exceptions.FlickrException;

namespace FlickrExport.Interfaces
{
    public interface IFlickrClient : IPhotoUploadClient
    {
        event Action<string> UserLoggedIn;
        event Action<PhotosetCollection, FlickrException> PhotoSetsLoaded;
        event Action<RawTagCollection, FlickrException> UserTagsLoaded;

        void GetPhotoSetsAsync();
        void GetUserTagsAsync();
        void OpenAuthWebPage();
        /// <summary>
        /// This URL is what the action command passes to ProcessHelper after an upload.
        /// </summary>
        string GetUrl(string photoSetName);
        void SignIn(string verificationCode);
        void SignOut();
        bool TryAuthenticateAsync();
    }
}
