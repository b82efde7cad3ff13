/*
 * Uploads one photo to Flickr and then files it in a named photo set, creating the set when no set
 * has that title. It holds no tokens of its own: every call asks the creator set by FlickrClient
 * through AssignInstanceCreator for a new Flickr instance, so that assignment must come before any
 * request. Sign-in and sign-out are handled by the client, so here they only report state. Library
 * exceptions become FlickrConnectorException or the list and photo set exception types, and upload
 * API error codes are mapped to FlickrError values by WrapUploadException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Upload;
using LandeZa.OpticsPro.Interfaces.Helpers;
using FlickrExport.Exceptions;
using FlickrNet;

namespace FlickrExport.Upload
{
    /// <summary>
    /// This class handle upload connection with Flickr. 
    /// </summary>
    public class FlickrConnector : IPhotoUploadConnector
    {
        private readonly INetworkConnectionHelper networkConnectionHelper;
        /// <summary>
        /// Null until AssignInstanceCreator runs; IsAuthenticated checks for that, the other
        /// methods call it directly.
        /// </summary>
        private Func<Flickr> flickrInstanceCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlickrConnector"/> class.
        /// </summary>
        public FlickrConnector(INetworkConnectionHelper networkConnectionHelper)
        {
            this.networkConnectionHelper = networkConnectionHelper;
        }

        /// <summary>
        /// Signed in when the client hands over instances carrying an access token.
        /// </summary>
        public bool IsAuthenticated
        {
            // Builds a whole Flickr instance just to read its token; the result is true only when
            // a creator is set and the token is non-empty, with no request made.
            get { return this.flickrInstanceCreator != null && !string.IsNullOrEmpty(this.flickrInstanceCreator().OAuthAccessToken); }
        }

        /// <inheritdoc />
        public string GetIdentity()
        {
            try
            {
                // TestLogin makes a blocking request; API errors become GetDataListException and
                // other failures ServiceUnavailable.
                return this.flickrInstanceCreator().TestLogin().UserName;
            }
            catch (FlickrApiException e)
            {
                throw new GetDataListException(e, this.networkConnectionHelper);
            }
            catch (System.Exception e)
            {
                throw new FlickrConnectorException(FlickrError.ServiceUnavailable, e);
            }
        }

        /// <summary>
        /// Flickr's sign-in needs the code the user types (FlickrClient.OpenAuthWebPage, then
        /// SignIn); here it only tells whether saved tokens are present.
        /// </summary>
        public bool SignIn(CancellationToken cancellationToken)
        {
            return this.IsAuthenticated;
        }

        /// <summary>
        /// The tokens belong to the client (FlickrClient.SignOut); nothing is sent to the service.
        /// </summary>
        public bool SignOut(CancellationToken cancellationToken)
        {
            return true;
        }

        /// <inheritdoc />
        public void UploadPhoto(
            IPhotoUploadParameters photoUploadParameters,
            CancellationToken cancellationToken,
            UploadProgressChangedHandler progressionCallback)
        {
            // Only Flickr parameters carry the set, tags and privacy fields used here; any other
            // type is rejected.
            var flickrPhotoUploadParameters = photoUploadParameters as FlickrPhotoUploadParameters;
            if (flickrPhotoUploadParameters == null)
            {
                throw new ArgumentException("Expected FlickrPhotoUploadParameters instance");
            }

            // The photo is uploaded first because its id is needed for the set step; if that step
            // then throws, the photo is already on Flickr.
            var photoId = this.InternalUploadPicture(flickrPhotoUploadParameters, cancellationToken, progressionCallback);

            if (!string.IsNullOrEmpty(flickrPhotoUploadParameters.PhotoSet))
            {
                // Exact title match, first match wins; a new set gets this photo as its first
                // photo, so no separate add call is needed then.
                var photoSet = this.GetPhotoSets().FirstOrDefault(set => set.Title == flickrPhotoUploadParameters.PhotoSet);
                if (photoSet != null)
                {
                    this.AddPhotoToPhotoset(photoSet.PhotosetId, photoId);
                }
                else
                {
                    this.CreatePhotoset(flickrPhotoUploadParameters.PhotoSet, photoId);
                }
            }
        }

        internal void AssignInstanceCreator(Func<Flickr> instanceCreator)
        {
            this.flickrInstanceCreator = instanceCreator;
        }

        private string InternalUploadPicture(
            FlickrPhotoUploadParameters flickrPhotoUploadParameters,
            CancellationToken cancellationToken,
            UploadProgressChangedHandler progressionCallback)
        {
            // The progress handler is attached to this instance only and removed in finally, so
            // the callback stops receiving events after the upload ends, whether it succeeds or
            // fails.
            var flickrInstance = this.flickrInstanceCreator();
            EventHandler<UploadProgressEventArgs> onUploadProgress =
                (s, e) => progressionCallback(new PhotoUploadProgressChangedEventArgs(e.BytesSent, e.TotalBytesToSend));
            flickrInstance.OnUploadProgress += onUploadProgress;
            try
            {
                // The two nulls leave title and description unset; the public flag comes from
                // Privacy, while the family and friends flags come from VisibleTo.
                return flickrInstance.UploadPicture(
                    flickrPhotoUploadParameters.FilePath,
                    null,
                    null,
                    flickrPhotoUploadParameters.Tags,
                    flickrPhotoUploadParameters.Privacy.HasFlag(Interfaces.FlickrPrivacy.Public),
                    flickrPhotoUploadParameters.VisibleTo.HasFlag(Interfaces.FlickrVisibility.Family),
                    flickrPhotoUploadParameters.VisibleTo.HasFlag(Interfaces.FlickrVisibility.Friends));
            }
            catch (FlickrApiException e)
            {
                throw WrapUploadException(e, this.networkConnectionHelper);
            }
            catch (FileNotFoundException e)
            {
                // A missing local file is reported as UploadFailure rather than as the service
                // being unavailable.
                throw new FlickrConnectorException(FlickrError.UploadFailure, e);
            }
            catch (System.Exception e)
            {
                throw new FlickrConnectorException(FlickrError.ServiceUnavailable, e);
            }
            finally
            {
                flickrInstance.OnUploadProgress -= onUploadProgress;
            }
        }

        /// <summary>
        /// Only FlickrApiException codes are mapped; any other exception keeps UnknownError. Codes
        /// not listed fall to FlickrInternalError like 2, 4 and 5, and code 105 depends on
        /// connectivity, for example giving NotConnected while offline.
        /// </summary>
        internal static FlickrConnectorException WrapUploadException(System.Exception innerException, INetworkConnectionHelper networkConnectionHelper)
        {
            FlickrError flickrError = FlickrError.UnknownError;
            var e = innerException as FlickrApiException;
            if (e != null)
            {
                switch (e.Code)
                {
                    case 3:
                        flickrError = FlickrError.UploadFailure;
                        break;
                    case 6:
                        flickrError = FlickrError.UploadLimitExceeded;
                        break;
                    case 98:
                    case 99:
                        flickrError = FlickrError.AuthenticationError;
                        break;
                    case 2:
                    case 4:
                    case 5:
                        flickrError = FlickrError.FlickrInternalError;
                        break;
                    case 105:
                        flickrError = networkConnectionHelper.IsConnectedToInternet ? FlickrError.ServiceUnavailable
                                          : FlickrError.NotConnected;
                        break;
                    default:
                        flickrError = FlickrError.FlickrInternalError;
                        break;
                }
            }

            return new FlickrConnectorException(flickrError, innerException);
        }

        /// <summary>
        /// Blocking list fetch used by UploadPhoto to find a set by title; API errors become
        /// GetDataListException.
        /// </summary>
        private IEnumerable<Photoset> GetPhotoSets()
        {
            try
            {
                return this.flickrInstanceCreator().PhotosetsGetList();
            }
            catch (FlickrApiException e)
            {
                throw new GetDataListException(e, this.networkConnectionHelper);
            }
            catch (System.Exception e)
            {
                throw new FlickrConnectorException(FlickrError.ServiceUnavailable, e);
            }
        }

        /// <summary>
        /// API errors become AddToPhotosetException, other failures ServiceUnavailable.
        /// </summary>
        private void AddPhotoToPhotoset(string photosetId, string photoId)
        {
            try
            {
                this.flickrInstanceCreator().PhotosetsAddPhoto(photosetId, photoId);
            }
            catch (FlickrApiException e)
            {
                throw new AddToPhotosetException(e, this.networkConnectionHelper);
            }
            catch (System.Exception e)
            {
                throw new FlickrConnectorException(FlickrError.ServiceUnavailable, e);
            }
        }

        /// <summary>
        /// The photo id is passed with the name because Flickr creates a set around an existing
        /// photo; API errors become CreatePhotosetException.
        /// </summary>
        private void CreatePhotoset(string photosetName, string photoId)
        {
            try
            {
                this.flickrInstanceCreator().PhotosetsCreate(photosetName, photoId);
            }
            catch (FlickrApiException e)
            {
                throw new CreatePhotosetException(e, this.networkConnectionHelper);
            }
            catch (System.Exception e)
            {
                throw new FlickrConnectorException(FlickrError.ServiceUnavailable, e);
            }
        }
    }
}
