/*
 * Checks both downloaders against a local HTTP server on a free loopback port. The async
 * downloader fetches two gzip-served files. It raises DownloadsCompleted with a status listing
 * each item, and refuses a second Download. The synchronous one records a 404 as a failed item
 * with its WebException and no file, and still fetches the next URL. Each test deletes the files
 * the downloaders wrote.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PelveNex.Downloader;
using PelveNex.Interfaces;
using Xunit;

namespace PelveNex.Tests
{
    public class DownloaderTests
    {
        /// <summary>
        /// Serves each request from a local HttpListener: /missing gives 404, any other path
        /// gives its own name gzip-compressed when the client accepts it.
        /// </summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public LocalServer()
            {
                // Binding a TcpListener to port 0 lets the system pick a free port; it is stopped
                // at once so HttpListener can take the port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // HttpListener prefixes must end with a slash, so the base URI keeps one and
                // relative names resolve under it.
                BaseUri = new System.Uri(string.Format("http://127.0.0.1:{0}/", port));
                listener.Prefixes.Add(BaseUri.ToString());
                listener.Start();
                // The serve loop runs on a pool thread so the constructor returns while requests
                // are answered.
                Task.Run(() => Serve());
            }

            public System.Uri BaseUri { get; private set; }

            private void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // GetContext blocks until a request comes; once Dispose closes the
                        // listener it throws, and the loop ends.
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var response = context.Response;
                    if (context.Request.Url.AbsolutePath == "/missing")
                    {
                        response.StatusCode = 404;
                        response.Close();
                        continue;
                    }
                    var body = Encoding.UTF8.GetBytes("content of " + context.Request.Url.AbsolutePath);
                    if ((context.Request.Headers["Accept-Encoding"] ?? "").Contains("gzip"))
                    {
                        var compressed = new MemoryStream();
                        // leaveOpen keeps the MemoryStream open after the GZipStream is disposed,
                        // and that dispose writes the final compressed block before ToArray reads
                        // it.
                        using (var gzip = new GZipStream(compressed, CompressionMode.Compress, true))
                        {
                            gzip.Write(body, 0, body.Length);
                        }
                        body = compressed.ToArray();
                        response.AddHeader("Content-Encoding", "gzip");
                    }
                    // Content length is the compressed size when gzip was used, since body was
                    // replaced above.
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        [Fact]
        public void FileDownloaderAsync_DownloadsAndInflatesEveryFile()
        {
            using (var server = new LocalServer())
            {
                var downloader = new FileDownloaderAsync(new[] { new System.Uri(server.BaseUri, "a.caf"), new System.Uri(server.BaseUri, "b.caf") });
                IDownloadStatus status = null;
                var completed = new ManualResetEventSlim();
                // Completion comes as an event, so the status is captured here and the test thread
                // waits on the signal.
                downloader.DownloadsCompleted += s => { status = s; completed.Set(); };

                downloader.Download();

                Assert.True(completed.Wait(TimeSpan.FromSeconds(30)));
                Assert.False(status.HasError);
                Assert.Equal(2, status.Items.Count);
                Assert.Equal(100, downloader.Progression.ProgressPercentage);
                foreach (var item in status.Items)
                {
                    Assert.Equal(DownloadItemState.Success, item.State);
                    // Each file holds the plain text, so the gzip body was inflated before it was
                    // saved.
                    Assert.Equal("content of " + item.Source.AbsolutePath, File.ReadAllText(item.Destination));
                    File.Delete(item.Destination);
                }
                // A downloader runs once; a second Download throws.
                Assert.Throws<InvalidOperationException>(() => downloader.Download());
            }
        }

        [Fact]
        public void FileDownloader_KeepsNoFileForAFailedItem()
        {
            using (var server = new LocalServer())
            {
                // The synchronous downloader returns its status directly; the first URL hits the
                // server's 404 path.
                var status = new FileDownloader().Download(new[] { new System.Uri(server.BaseUri, "missing"), new System.Uri(server.BaseUri, "c.caf") });

                Assert.True(status.HasError);
                Assert.Equal(DownloadItemState.Failed, status.Items[0].State);
                Assert.IsType<WebException>(status.Items[0].Error);
                // A failed item gets no destination path, so no partial file is left to clean up.
                Assert.Null(status.Items[0].Destination);
                // A failing file does not stop the next one.
                Assert.Equal(DownloadItemState.Success, status.Items[1].State);
                Assert.Equal("content of /c.caf", File.ReadAllText(status.Items[1].Destination));
                File.Delete(status.Items[1].Destination);
            }
        }
    }
}
