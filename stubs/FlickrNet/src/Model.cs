// Stand-in for the FlickrNet library (not served by NuGet): the result types 006 reads.
using System;
using System.Collections.ObjectModel;

namespace FlickrNet
{
    /// <summary>Permission asked for in the OAuth authorization page.</summary>
    public enum AuthLevel
    {
        None,
        Read,
        Write,
        Delete
    }

    /// <summary>Result handed to the callback of an asynchronous call.</summary>
    public class FlickrResult<T>
    {
        public T Result { get; set; }

        public bool HasError { get; set; }

        public Exception Error { get; set; }
    }

    public class OAuthRequestToken
    {
        public string Token { get; set; }

        public string TokenSecret { get; set; }
    }

    public class OAuthAccessToken
    {
        public string Token { get; set; }

        public string TokenSecret { get; set; }

        public string UserId { get; set; }

        public string Username { get; set; }

        public string FullName { get; set; }
    }

    /// <summary>The user flickr.test.login answers with.</summary>
    public class FoundUser
    {
        public string UserId { get; set; }

        public string UserName { get; set; }
    }

    public class Photoset
    {
        public string PhotosetId { get; set; }

        public string OwnerId { get; set; }

        public string Title { get; set; }

        /// <summary>The set's page; it needs the owner, which only flickr.photosets.getInfo gives.</summary>
        public string Url
        {
            get { return "https://www.flickr.com/photos/" + OwnerId + "/sets/" + PhotosetId + "/"; }
        }
    }

    public class PhotosetCollection : Collection<Photoset>
    {
    }

    /// <summary>A tag as flickr.tags.getListUserRaw gives it: its clean form and the raw forms typed.</summary>
    public class RawTag
    {
        public RawTag()
        {
            RawTags = new Collection<string>();
        }

        public string CleanTag { get; set; }

        public Collection<string> RawTags { get; private set; }
    }

    public class RawTagCollection : Collection<RawTag>
    {
    }

    public class UploadProgressEventArgs : EventArgs
    {
        public UploadProgressEventArgs(long bytesSent, long totalBytesToSend)
        {
            BytesSent = bytesSent;
            TotalBytesToSend = totalBytesToSend;
        }

        public long BytesSent { get; private set; }

        public long TotalBytesToSend { get; private set; }
    }
}
