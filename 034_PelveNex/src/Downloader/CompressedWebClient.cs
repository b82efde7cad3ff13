/*
 * A WebClient that asks HTTP servers for gzip or deflate responses but does not decompress them
 * itself. The saved file stays compressed until DownloadItem.DecodeDataIfNeeded reads the
 * Content-Encoding header.
 */
using System;
using System.Net;

namespace PelveNex.Downloader
{
    using Uri = System.Uri; // PelveNex.Uri (a namespace) would hide System.Uri here

    public class CompressedWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            HttpWebRequest httpRequest = request as HttpWebRequest;

            if (httpRequest != null)
            {
                httpRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
            }

            return request;
        }
    }
}
