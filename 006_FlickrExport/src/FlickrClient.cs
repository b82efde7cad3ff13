/*
 * Signs a user in to Flickr through the OAuth out-of-band flow, keeps the access token and secret
 * in application settings, and starts asynchronous lookups of photo sets and user tags whose
 * results come back as events. Sign-in takes two calls in order: OpenAuthWebPage gets a request
 * token and opens the authorization page, then SignIn trades the code the user types for access
 * tokens. Every API call builds a new Flickr instance from the current token fields through
 * CreateFlickrInstance. The constructor also hands that method to the upload connector, so token
 * changes made by SignIn and SignOut reach uploads too. Library failures are rethrown as the
 * export's own exception types, with WebException becoming ConnectionException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Solvanex.Export.Common.Exception;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Upload;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Logger.Extension;
using FlickrExport.Exceptions;
using FlickrExport.Interfaces;
using FlickrExport.Upload;
using FlickrExport.Utils;
using FlickrNet;
using AuthorizationException = FlickrExport.Exceptions.AuthorizationException;
using FlickrException = FlickrExport.Exceptions.FlickrException;

namespace FlickrExport
{
    /// <summary>
    /// The Flickr client.
    /// </summary>
    internal class FlickrClient : PhotoUploadClient<FlickrConnector>, IFlickrClient
    {
        /// <summary>
        /// The timeout in milliseconds.
        /// </summary>
        private const int HttpTimeout = 3600000; // one hour

        private readonly INetworkConnectionHelper networkConnectionHelper;
        /// <summary>
        /// Used only for the OAuth handshake (request token, authorization URL, access-token
        /// exchange); ordinary API calls go through instances from CreateFlickrInstance.
        /// </summary>
        private readonly Flickr authenticationFlickr;
        /// <summary>
        /// Set by OpenAuthWebPage and cleared by a successful SignIn; null means no handshake is
        /// pending, and SignIn refuses to run then.
        /// </summary>
        private OAuthRequestToken requestToken;
        /// <summary>
        /// Loaded from settings at construction, replaced by SignIn and set to null by SignOut; the
        /// connector reports signed-in only while this is non-empty.
        /// </summary>
        private string accessToken;
        private string accessTokenSecret;

        /// <summary>
        /// Starts from the tokens saved by an earlier sign-in; the connector uploads through
        /// instances built with the current tokens.
        /// </summary>
        public FlickrClient(INetworkConnectionHelper networkConnectionHelper)
            : base(() => new FlickrConnector(networkConnectionHelper))
        {
            this.networkConnectionHelper = networkConnectionHelper;
            this.authenticationFlickr = new Flickr("YOUR_FLICKR_API_KEY", "YOUR_FLICKR_API_SECRET");
            this.accessToken = Properties.Settings.Default.AccessToken;
            this.accessTokenSecret = Properties.Settings.Default.AccessTokenSecret;
            // Passing the method rather than a built instance means the connector gets a fresh
            // Flickr object per call, carrying whatever tokens these fields hold at that moment.
            this.photoUploadConnector.AssignInstanceCreator(this.CreateFlickrInstance);
        }

        /// <summary>
        /// Occurs when a user is successfully authenticated.
        /// </summary>
        public event Action<string> UserLoggedIn;

        /// <summary>
        /// Occurs when existing photo sets have been loaded.
        /// </summary>
        public event Action<PhotosetCollection, FlickrException> PhotoSetsLoaded;

        /// <summary>
        /// Occurs when user defined tags been loaded.
        /// </summary>
        public event Action<RawTagCollection, FlickrException> UserTagsLoaded;

        /// <summary>
        /// Gets the existing photo sets asynchronously.
        /// </summary>
        public void GetPhotoSetsAsync()
        {
            // The reply arrives in OnFlickrGetPhotoSetsCompleted, which raises PhotoSetsLoaded.
            CreateFlickrInstance().PhotosetsGetListAsync(this.OnFlickrGetPhotoSetsCompleted);
        }

        /// <summary>
        /// Gets the user defined tags asynchronously.
        /// </summary>
        public void GetUserTagsAsync()
        {
            try
            {
                // The reply arrives in OnFlickrGetUserTagsCompleted, which raises UserTagsLoaded.
                CreateFlickrInstance().TagsGetListUserRawAsync(this.OnFlickrGetUserTagsCompleted);
            }
            catch (AuthenticationRequiredException e)
            {
                // When starting the request throws AuthenticationRequiredException, the problem is
                // only logged and UserTagsLoaded is never raised for this call.
                Log.Helper.Flickr().Warn(e, "Unable to retrieve Tags");
            }
        }

        /// <summary>
        /// Starts the a new authentication process.
        /// </summary>
        public void OpenAuthWebPage()
        {
            try
            {
                // The "oob" callback makes Flickr show a verification code to the user instead of
                // redirecting; that code is what SignIn expects.
                this.requestToken = this.authenticationFlickr.OAuthGetRequestToken("oob");
                // Write access is requested because uploads and photo set creation change the
                // account.
                var url = this.authenticationFlickr.OAuthCalculateAuthorizationUrl(this.requestToken.Token, AuthLevel.Write);
                if (!ProcessHelper.Instance.TryStart(url, null))
                {
                    // The exception carries the URL, so a caller can show it when no browser could
                    // be started.
                    throw new OpenBrowserException(new Uri(url));
                }
            }
            catch (OpenBrowserException)
            {
                // Rethrown unchanged so the general catch below does not wrap it as a
                // FlickrException.
                throw;
            }
            catch (WebException e)
            {
                throw new ConnectionException(e, this.networkConnectionHelper);
            }
            catch (System.Exception e)
            {
                throw new FlickrException(e, this.networkConnectionHelper, FlickrError.ServiceUnavailable);
            }
        }

        /// <summary>
        /// Gets the URL to a given photo set or get URL to "Camera Roll" if is not the case.
        /// </summary>
        /// <param name="photoSetTitle">The photo set title.</param>
        /// <returns>The URL</returns>
        public string GetUrl(string photoSetTitle)
        {
            try
            {
                // GetPhotoSet returns null for an empty title or when no set has that title; the
                // method then falls back to the user's photostream URL.
                var photoset = this.GetPhotoSet(photoSetTitle);
                if (photoset != null)
                {
                    return photoset.Url;
                }

                return CreateFlickrInstance().UrlsGetUserPhotos();
            }
            catch
            {
                // Any failure, including not being signed in or a network error, yields this fixed
                // address instead of an exception.
                return "www.flickr.com";
            }
        }

        /// <summary>
        /// Completes the authentication process to get the necessary access tokens.
        /// </summary>
        /// <param name="verificationCode">The verification code.</param>
        /// <exception cref="ArgumentNullException">verificationCode</exception>
        /// <exception cref="InvalidOperationException">The OAuth process is not initialized, you must call the method OpenAuthWebPage first.</exception>
        public void SignIn(string verificationCode)
        {
            // An empty code is rejected with ArgumentNullException as well as a null one.
            if (string.IsNullOrEmpty(verificationCode))
            {
                throw new ArgumentNullException("verificationCode");
            }
            // Needs the request token stored by OpenAuthWebPage; without it the exchange below
            // cannot be made.
            if (this.requestToken == null)
            {
                throw new InvalidOperationException("You must call the method OpenAuthWebPage first.");
            }

            try
            {
                // The exchange returns the token, its secret and the user name in one object.
                var accessToken = this.authenticationFlickr.OAuthGetAccessToken(this.requestToken, verificationCode);
                this.accessToken = accessToken.Token;
                this.accessTokenSecret = accessToken.TokenSecret;
                this.RaiseUserLoggedInEvent(accessToken.Username);
                // Clearing the request token means a further SignIn needs a new OpenAuthWebPage
                // call; the handshake instance's access-token properties are also cleared so it
                // holds no credentials.
                this.requestToken = null;
                this.authenticationFlickr.OAuthAccessToken = null;
                this.authenticationFlickr.OAuthAccessTokenSecret = null;

                // Persisting here lets the next FlickrClient start already signed in.
                this.SaveAuthTokens();
            }
            catch (OAuthException e)
            {
                throw new AuthorizationException(e, this.networkConnectionHelper);
            }
            catch (WebException e)
            {
                throw new ConnectionException(e, this.networkConnectionHelper);
            }
            catch (System.Exception e)
            {
                throw new FlickrException(e, this.networkConnectionHelper, FlickrError.ServiceUnavailable);
            }
        }

        /// <summary>
        /// Sign out and cleanup token and secret.
        /// </summary>
        public void SignOut()
        {
            this.accessToken = null;
            this.accessTokenSecret = null;
            // Listeners get an empty string on sign-out, null when there are no tokens or the
            // login test finds no user, and the user name on success.
            this.RaiseUserLoggedInEvent(string.Empty);
            // Saves the null tokens, so the next start has no stored credentials.
            this.SaveAuthTokens();
        }

        /// <summary>
        /// Tries to authenticate asynchronously.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if authenticatation was successful; otherwise, <c>false</c>.
        /// </returns>
        public bool TryAuthenticateAsync()
        {
            // Without tokens listeners get null at once and no login test is started.
            if (string.IsNullOrEmpty(this.accessToken) || string.IsNullOrEmpty(this.accessTokenSecret))
            {
                this.RaiseUserLoggedInEvent(null);
                return false;
            }

            // The outcome reaches listeners later through OnFlickerUserLoggedIn; returning true
            // only means the test was started, not that it succeeded.
            CreateFlickrInstance().TestLoginAsync(this.OnFlickerUserLoggedIn);
            return true;
        }

        /// <summary>
        /// No instance is cached; each call gets its own, with the current tokens and the one-hour
        /// HttpTimeout, so new tokens apply from the next call on.
        /// </summary>
        private Flickr CreateFlickrInstance()
        {
            return new Flickr("YOUR_FLICKR_API_KEY", "YOUR_FLICKR_API_SECRET")
            {
                OAuthAccessToken = this.accessToken,
                OAuthAccessTokenSecret = this.accessTokenSecret,
                HttpTimeout = HttpTimeout
            };
        }

        /// <summary>
        /// Writes both token fields, null included, and saves the settings at once.
        /// </summary>
        private void SaveAuthTokens()
        {
            Properties.Settings.Default.AccessToken = this.accessToken;
            Properties.Settings.Default.AccessTokenSecret = this.accessTokenSecret;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Blocking call; API errors become GetDataListException and all other failures become
        /// FlickrException with ServiceUnavailable.
        /// </summary>
        private IEnumerable<Photoset> GetPhotoSets()
        {
            try
            {
                return CreateFlickrInstance().PhotosetsGetList();
            }
            catch (FlickrApiException e)
            {
                throw new GetDataListException(e, this.networkConnectionHelper);
            }
            catch (System.Exception e)
            {
                throw new FlickrException(e, this.networkConnectionHelper, FlickrError.ServiceUnavailable);
            }
        }

        private Photoset GetPhotoSet(string photoSetTitle)
        {
            Photoset photoSet = null;
            if (!string.IsNullOrEmpty(photoSetTitle))
            {
                // Titles are matched by exact, case-sensitive equality, and the first match wins
                // when several sets share a title.
                photoSet = this.GetPhotoSets().FirstOrDefault(set => set.Title == photoSetTitle);
                if (photoSet != null)
                {
                    // Call PhotosetGetInfo to ensure set property exist.
                    photoSet = CreateFlickrInstance().PhotosetsGetInfo(photoSet.PhotosetId);
                }
            }
            return photoSet;
        }

        private void OnFlickerUserLoggedIn(FlickrResult<FoundUser> result)
        {
            // When the test returns no user, listeners receive null, the same value
            // TryAuthenticateAsync sends when no tokens exist.
            this.RaiseUserLoggedInEvent(result.Result != null ? result.Result.UserName : null);
        }

        private void RaiseUserLoggedInEvent(string userName)
        {
            // Copying the delegate first means a listener removed between the null check and the
            // call cannot cause a call on null.
            var handler = this.UserLoggedIn;
            if (handler != null)
            {
                handler(userName);
            }
        }

        private void OnFlickrGetPhotoSetsCompleted(FlickrResult<PhotosetCollection> result)
        {
            var handler = this.PhotoSetsLoaded;
            if (handler != null)
            {
                // Stays null on success; API errors become GetDataListException and any other
                // error becomes FlickrException with ServiceUnavailable.
                FlickrException exception = null;
                if (result.HasError)
                {
                    if (result.Error is FlickrApiException)
                    {
                        exception = new GetDataListException((FlickrApiException)result.Error, this.networkConnectionHelper);
                    }
                    else
                    {
                        exception = new FlickrException(result.Error, this.networkConnectionHelper, FlickrError.ServiceUnavailable);
                    }
                }

                // The result and the exception go to listeners together; with no subscriber the
                // reply is dropped.
                handler(result.Result, exception);
            }
        }
    
        private void OnFlickrGetUserTagsCompleted(FlickrResult<RawTagCollection> result)
        {
            var handler = this.UserTagsLoaded;
            if (handler != null)
            {
                // Same error mapping as OnFlickrGetPhotoSetsCompleted: null on success,
                // GetDataListException for API errors, FlickrException otherwise.
                FlickrException exception = null;
                if (result.HasError)
                {
                    if (result.Error is FlickrApiException)
                    {
                        exception = new GetDataListException((FlickrApiException)result.Error, this.networkConnectionHelper);
                    }
                    else
                    {
                        exception = new FlickrException(result.Error, this.networkConnectionHelper, FlickrError.ServiceUnavailable);
                    }
                }

                handler(result.Result, exception);
            }
        }
    }
}
