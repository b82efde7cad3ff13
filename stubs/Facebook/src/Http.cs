// Stand-in for the Facebook C# SDK (not served by NuGet): the request wrapper, media value and
// progress arguments 068 uses.
using System;
using System.IO;
using System.Net;

namespace Facebook
{
    /// <summary>The HTTP request the client sends; a factory set on the client can tune it.</summary>
    public class HttpWebRequestWrapper
    {
        public HttpWebRequestWrapper(HttpWebRequest httpWebRequest)
        {
            if (httpWebRequest == null)
            {
                throw new ArgumentNullException("httpWebRequest");
            }

            Request = httpWebRequest;
        }

        public int Timeout
        {
            get { return Request.Timeout; }
            set { Request.Timeout = value; }
        }

        public int ReadWriteTimeout
        {
            get { return Request.ReadWriteTimeout; }
            set { Request.ReadWriteTimeout = value; }
        }

        internal HttpWebRequest Request { get; private set; }
    }

    /// <summary>A file sent as a multipart part of a POST.</summary>
    public class FacebookMediaStream
    {
        private Stream value;

        public string ContentType { get; set; }

        public string FileName { get; set; }

        public FacebookMediaStream SetValue(Stream mediaStream)
        {
            value = mediaStream;
            return this;
        }

        public Stream GetValue()
        {
            return value;
        }
    }

    public class FacebookUploadProgressChangedEventArgs : EventArgs
    {
        public FacebookUploadProgressChangedEventArgs(long bytesSent, long totalBytesToSend)
        {
            BytesSent = bytesSent;
            TotalBytesToSend = totalBytesToSend;
        }

        public long BytesSent { get; private set; }

        public long TotalBytesToSend { get; private set; }
    }
}
