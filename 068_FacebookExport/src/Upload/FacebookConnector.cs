using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Solvanex.Export.Common.Interfaces.Upload;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Logger.Extension;
using Solvanex.Export.Common.Exception;
using Facebook;
using FacebookExport.Exceptions;
using FacebookExport.Interfaces;
using FacebookExport.Models;
using FacebookExport.Properties;
using FacebookExport.Utils;
using PostSharp.Patterns.Contracts;

namespace FacebookExport.Upload
{
    using FacebookClient = Facebook.FacebookClient;

    /// <summary>
    /// Facebook connector class that handles signing in/out as much as uploading for Facebook
    /// </summary>
    class FacebookConnector : IPhotoUploadConnector
    {
        /// <summary>
        /// One hour in milliseconds, used as both request and read/write timeout so large photo
        /// uploads are not cut off.
        /// </summary>
        private const int HttpTimeout = 3600000;

        private const int OAuthErrorCode = 190;
        private const int ApiSessionErrorCode = 102;
        private const int ApiUnknownErrorCode = 1;
        private const int ApiServiceErrorCode = 2;
        private const int ApiPermissionDenied = 10;
        /// <summary>
        /// Codes from 200 to 299, together with code 10, map to PermissionError.
        /// </summary>
        private const int ApiPermissionDeniedMinValue = 200;
        private const int ApiPermissionDeniedMaxValue = 299;

        /// <summary>
        /// Timeout of each callback poll during sign-in, in milliseconds.
        /// </summary>
        private const int AuthTimeout = 60000;
        /// <summary>
        /// Pause between callback polls, in milliseconds.
        /// </summary>
        private const int AuthWaitDelay = 2000;
        private readonly INetworkConnectionHelper networkConnectionHelper;

        private FacebookClient facebookClient;

        private readonly string[] facebookRequestedPermissions = {
                                                                     "public_profile",
                                                                     "user_photos",
                                                                     "publish_actions"
                                                                 };

// ReSharper disable InconsistentNaming

        private readonly Uri authCallbackUri = new Uri(Settings.Default.CallbackUri);

        private readonly string appId = Settings.Default.ApplicationId;

// ReSharper restore InconsistentNaming

        /// <summary>
        /// Creates an instance of <see cref="FacebookConnector"/>.
        /// </summary>
        /// <param name="networkConnectionHelper">The network connection helper.</param>
        public FacebookConnector(INetworkConnectionHelper networkConnectionHelper)
        {
            this.networkConnectionHelper = networkConnectionHelper;
            // Restores the client from the token saved by an earlier session, and rewrites that
            // same value to settings.
            UpdateAccessToken(Settings.Default.AccessToken);
        }

        #region IPhotoUploadConnector Members
        /// <summary>
        /// Gets a value indicating whether current user is authenticated
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                // Without a stored token there is nothing to check, so the permissions request is
                // skipped.
                if (string.IsNullOrEmpty(Settings.Default.AccessToken))
                {
                    return false;
                }
                try
                {
                    // Authentication here means the token still grants every requested permission,
                    // not only that it exists.
                    return CheckPermissionsValidity();
                }
                catch (FacebookConnectorException)
                {
                    return false;
                }
            }
        }

        public string GetIdentity()
        {
            try
            {
                return DoGet("me", null).name;
            }
            catch (FacebookConnectorException e)
            {
                // Only authentication errors give null; network or other errors still propagate.
                if (e.ErrorCode == FacebookError.AuthenticationError)
                {
                    // When the AccessToken is invalid, an Oauth error 190 is returned
                    // which triggers the AuthenticationError above. Here we're catching it,
                    // because it's a nominal case: before signing in, no AccessToken exists.
                    return null;
                }

                throw;
            }
           
        }

        /// <summary>
        /// Signs users in
        /// </summary>
        /// <param name="cancellationToken">cancellation token interrupting facebook authentication</param>
        /// <returns>true if signing in was successfull, false otherwise</returns>
        public bool SignIn(CancellationToken cancellationToken)
        {
            // A fresh id per sign-in lets the callback service return only the response for this
            // attempt.
            var desktopUri = authCallbackUri + "?id=" + Guid.NewGuid().ToString("N") + "&product=op";


            Uri uri = GenerateLoginUrl("{CALLBACKURI}");
            string loginUrl = uri.ToString().Replace("{CALLBACKURI}", HttpUtility.UrlEncode(desktopUri));
            // The placeholder keeps the login URL builder from encoding the callback itself; it is
            // swapped afterwards for the encoded desktop URI, which already carries its own query
            // string with the per-attempt id.
            Log.Helper.Facebook().Debug("Facebook authorization request Url: {0}", loginUrl);
            if (!LandeZa.OpticsPro.DopCommon.Helpers.ProcessHelper.Instance.TryStart(loginUrl, null))
            {
                throw new OpenBrowserException(uri);
            }
            string response;
            // Polls the callback service every AuthWaitDelay (2 s) until it returns a non-empty
            // body; each poll may block up to AuthTimeout (60 s). Cancellation is checked only
            // between polls, so it can take up to about a minute to be noticed.
            while (true)
            {
                Thread.Sleep(AuthWaitDelay);
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                Log.Helper.Facebook().Debug("Request response on Url: {0}", desktopUri);
                WebRequest wr = WebRequest.Create(desktopUri);
                wr.Timeout = AuthTimeout;

                try
                {
                    using (WebResponse wresp = wr.GetResponse())
                    using (StreamReader sreader = new StreamReader(wresp.GetResponseStream()))
                    {
                        response = sreader.ReadToEnd();
                        Log.Helper.Facebook().Debug("Response received ({0} characters)", response == null ? 0 : response.Length);
                        if (!string.IsNullOrEmpty(response))
                        {
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Helper.Facebook().Debug(e, "Exception while signing in facebook.");
                }
            }

            // The callback body is read as a query string; without an access_token entry the body
            // is taken as an error description and sign-in fails.
            var parameters = HttpUtility.ParseQueryString(response);
            if (parameters["access_token"] != null)
            {
                UpdateAccessToken(parameters["access_token"]);
                return true;
            }

            Log.Helper.Facebook().Error("SignIn failed (error: {0})", response);
            return false;
        }

        /// <summary>
        /// Signs user out
        /// </summary>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>
        /// true if the user was successfully logged out, false otherwise
        /// </returns>
        public bool SignOut(CancellationToken cancellationToken)
        {
            // Signing out only drops the local token; nothing is sent to the service.
            UpdateAccessToken(null);
            return true;
        }

        /// <summary>
        /// Uploads the given <paramref name="photoUploadParameters">picture</paramref> to facebook .
        /// </summary>
        /// <param name="photoUploadParameters">photo upload parameters</param>
        /// <param name="cancellationToken">cancellation token</param>
        /// <param name="progressionCallback">method called each time data is uploaded</param>
        /// <exception cref="FacebookConnectorException">when an error occured while uploading (see error code for more information)</exception>
        public void UploadPhoto(IPhotoUploadParameters photoUploadParameters, CancellationToken cancellationToken, UploadProgressChangedHandler progressionCallback)
        {
            FacebookPhotoUploadParameters uploadParameters = photoUploadParameters as FacebookPhotoUploadParameters;
            if (uploadParameters == null)
            {
                throw new ArgumentException("Expected FacebookPhotoUploadParameters instance");
            }

            // Permissions are checked before opening the file, so a revoked permission is reported
            // as PermissionError instead of a service error.
            if (!CheckPermissionsValidity())
            {
                throw new FacebookConnectorException(FacebookError.PermissionError);
            }

            try
            {
                // A missing file surfaces as UploadFailure through the outer catch.
                using (var imageStream = File.OpenRead(photoUploadParameters.FilePath))
                {
                    var fbMediaObject = new FacebookMediaStream
                    {
                        FileName = Path.GetFileName(photoUploadParameters.FilePath),
                        ContentType = "image/" + Path.GetExtension(photoUploadParameters.FilePath).Substring(1).ToLowerInvariant()
                    };
                    fbMediaObject.SetValue(imageStream);
                    dynamic uploadData = new
                    {
                        source = fbMediaObject
                    };

                    EventHandler<FacebookUploadProgressChangedEventArgs> onProgressChanged = (s, e) =>
                        progressionCallback(new PhotoUploadProgressChangedEventArgs(e.BytesSent, e.TotalBytesToSend));
                    try
                    {
                        facebookClient.UploadProgressChanged += onProgressChanged;

                        DoPost(uploadParameters.Album.EndPoint, uploadData, cancellationToken);
                    }
                    catch (FacebookConnectorException e)
                    {
                        // An error code of 0 counts as a failed upload rather than a generic
                        // error.
                        if (e.ErrorCode == 0)
                        {
                            throw new FacebookConnectorException(FacebookError.UploadFailure, e.InnerException);
                        }

                        // A cancelled upload is swallowed: the method returns normally when the
                        // user cancels.
                        if (!(e.InnerException is TaskCanceledException))
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        // The handler is removed in every case so later uploads on the same client
                        // do not report progress to this callback.
                        facebookClient.UploadProgressChanged -= onProgressChanged;
                        var defaultAlbum = uploadParameters.Album as IFacebookDefaultAlbum;
                        // A default album whose id is still empty is looked up again after the
                        // upload, even when the upload failed or was cancelled.
                        if (defaultAlbum != null && string.IsNullOrEmpty(defaultAlbum.Id))
                        {
                            this.UpdateDefaultAlbumIdIfNeeded(defaultAlbum);
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                throw new FacebookConnectorException(FacebookError.UploadFailure, e);
            }
        }
        #endregion

        /// <summary>
        /// Gets all the albums from Facebook API
        /// </summary>
        /// <returns>an enumarable of albums</returns>
        public IEnumerable<IFacebookAlbum> GetAlbums()
        {
            dynamic albumsResult = DoGet("/me/albums", null);
            // Albums of type "app" that allow uploads become default albums, built from their id
            // only; all others keep id and name.
            return ((IEnumerable<dynamic>)albumsResult.data).Select(album => album.type == "app" && album.can_upload
                                          ? new FacebookDefaultAlbum(album.id)
                                          : new FacebookAlbum(album.id, album.name))
                                         .Cast<IFacebookAlbum>().ToList();
        }

        /// <summary>
        /// Wraps the given <paramref name="innerException">exception</paramref> raised while calling the facebook API
        /// into the correct exception based on error code
        /// </summary>
        /// <param name="innerException">the exception raised while communicating with Facebook API</param>
        /// <param name="networkConnectionHelper">The network connection helper.
        /// on the connection state with the Facebook API.</param>
        /// <returns>the wrapped exception</returns>
        internal static FacebookConnectorException WrapException(Exception innerException, [NotNull] INetworkConnectionHelper networkConnectionHelper)
        {
            FacebookError facebookError = FacebookError.UnknownError;
            // Transport failures are split by whether the machine has internet access at all, so
            // the user can tell a dead connection from a service problem.
            if (innerException is IOException || innerException is WebExceptionWrapper)
            {
                facebookError = networkConnectionHelper.IsConnectedToInternet ? FacebookError.ServiceUnavailable : FacebookError.NotConnected;
            }
            else if (innerException is FacebookOAuthException)
            {
                facebookError = FacebookError.AuthenticationError;
            }
            else if (innerException is FacebookApiException)
            {
                FacebookApiException facebookException = (FacebookApiException)innerException;
                switch (facebookException.ErrorCode)
                {
                    case ApiUnknownErrorCode:
                    case ApiServiceErrorCode:
                        facebookError = FacebookError.FacebookInternalError;
                        break;

                    case ApiSessionErrorCode:
                    case OAuthErrorCode:
                        facebookError = FacebookError.AuthenticationError;
                        break;
                }
                // Checked after the switch so that code 10 or any code from 200 to 299 ends as
                // PermissionError, overriding the earlier mapping.
                if (facebookException.ErrorCode == ApiPermissionDenied ||
                    facebookException.ErrorCode >= ApiPermissionDeniedMinValue &&
                    facebookException.ErrorCode <= ApiPermissionDeniedMaxValue)
                {
                    facebookError = FacebookError.PermissionError;
                }
            }

            return new FacebookConnectorException(facebookError, innerException);
        }

        /// <summary>
        /// Performs a POST request to Facebook's API
        /// </summary>
        /// <param name="path">The path of Facebook's API endpoint.</param>
        /// <param name="parameters">The parameters of API endpoint.</param>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>The API result object.</returns>
        dynamic DoPost(string path, dynamic parameters, CancellationToken cancellationToken)
        {
            Task<dynamic> result = null;
            DoRequest(f =>
                      {
                          result = f.PostTaskAsync(path, parameters, cancellationToken);
                          // Waits without a timeout; the cancellation token passed to the post is
                          // what ends a long upload. The returned bool is ignored by DoRequest's
                          // callers.
                          return result.Wait(-1);
                      });
            // Reached only when DoRequest did not throw, so the task has completed.
            return result.Result;
        }

        /// <summary>
        /// Performs a GET request to Facebook's API
        /// </summary>
        /// <param name="path">The path of Facebook's API endpoint.</param>
        /// <param name="parameters">The parameters of API endpoint.</param>
        /// <returns>The API result object.</returns>
        dynamic DoGet(string path, dynamic parameters)
        {
            return DoRequest(f => f.Get(path, parameters));
        }

        /// <summary>
        /// Executes the API request inside a try-catch block and re-throw any exception.
        /// </summary>
        /// <param name="method">The API method to execute.</param>
        /// <returns>The result of the API call.</returns>
        private dynamic DoRequest(Func<FacebookClient, object> method)
        {
            try
            {
                try
                {
                    return method(facebookClient);
                }
                catch (AggregateException e)
                {
                    // Unwraps the task's AggregateException so WrapException sees the underlying
                    // SDK or network exception type.
                    throw e.GetBaseException();
                }
            }
            catch (Exception e)
            {
                Log.Helper.Facebook().Error(e);
                throw WrapException(e, networkConnectionHelper);
            }
        }

        private void UpdateDefaultAlbumIdIfNeeded(IFacebookDefaultAlbum facebookAlbum)
        {
            // The first default album in the list supplies the id; when none exists, the given
            // album keeps its empty id.
            IFacebookAlbum albumFound = this.GetAlbums().FirstOrDefault(x => x is IFacebookDefaultAlbum);
            if (albumFound != null)
            {
                facebookAlbum.UpdateId(albumFound.Id);
            }
        }

        /// <summary>
        /// Call Facebook Graph API to know what are the permissions granted by the user to the application
        /// </summary>
        /// <returns>true if all the permissions are granted</returns>
        private bool CheckPermissionsValidity()
        {
            // Every requested permission must appear with status "granted"; a missing entry or any
            // other status returns false.
            var permissionsResult = this.DoGet("/v2.0/me/permissions", null);
            foreach (string requestedPermission in facebookRequestedPermissions)
            {
                dynamic foundPermission = null;
                foreach (dynamic permission in permissionsResult.data)
                {
                    object t;
                    if (permission.TryGetValue("permission", out t) && requestedPermission.Equals(t))
                    {
                        foundPermission = permission;
                        break;
                    }
                }

                if (foundPermission == null)
                {
                    Log.Helper.Facebook().Error("Permission {0} not found", requestedPermission);
                    return false;
                }

                object r;
                if (foundPermission.TryGetValue("status", out r) == false || !"granted".Equals(r))
                {
                    Log.Helper.Facebook().Error("Permission {0} not granted", requestedPermission);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the access token accross the application,
        /// persists it and create a new <see cref="FacebookClient"/> 
        /// and initiates its settings.
        /// </summary>
        /// <param name="accessToken">The new value of the access token.</param>
        private void UpdateAccessToken(string accessToken)
        {
            // The token is saved before the client is rebuilt, because CreateFacebookClient reads
            // it back from settings. A null token signs the user out and leaves an anonymous
            // client.
            Settings.Default.AccessToken = accessToken;
            Settings.Default.Save();

            this.CreateFacebookClient();
        }

        /// <summary>
        /// Create a new <see cref="FacebookClient"/> 
        /// and initiate its settings.
        /// </summary>
        private void CreateFacebookClient()
        {
            this.facebookClient = string.IsNullOrEmpty(Settings.Default.AccessToken)
                                      ? new FacebookClient()
                                      : new FacebookClient(Settings.Default.AccessToken);
            // Each SDK request goes through the wrapper factory so uploads get the one-hour
            // timeouts.
            this.facebookClient.SetHttpWebRequestFactory(CreateHttpWebRequestWrapper);
        }

        private HttpWebRequestWrapper CreateHttpWebRequestWrapper(Uri uri)
        {
            return new HttpWebRequestWrapper((HttpWebRequest)WebRequest.Create(uri))
                   {
                       Timeout = HttpTimeout,
                       ReadWriteTimeout = HttpTimeout
                   };
        }

        private Uri GenerateLoginUrl(string callbackUri)
        {
            return facebookClient.GetLoginUrl(new
            {
                client_id = this.appId,
                redirect_uri = callbackUri,
                response_type = "code",
                display = "page",
                scope = string.Join(",", facebookRequestedPermissions)
            });
        }
    }
}
