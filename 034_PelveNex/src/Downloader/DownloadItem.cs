/*
 * Represents one file download. The constructor reserves an empty temp file as Destination, a
 * downloader writes the response there and sets Error on failure, and then it calls
 * DecodeDataIfNeeded with the same WebClient so the response's Content-Encoding can be read. A
 * gzip or deflate body is decompressed into a second temp file that replaces Destination.
 * RemoveDestination deletes whatever file Destination names and clears it. Byte-level progress is
 * forwarded to a DownloadItemProgression.
 */
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace PelveNex.Downloader
{
    using Uri = System.Uri; // PelveNex.Uri (a namespace) would hide System.Uri here

    internal class DownloadItem : IDownloadItem
    {
        /// <summary>
        /// Header values must match these keys exactly under the default case-sensitive comparer.
        /// "gzip" maps to GZip, while "GZIP" or a list such as "gzip, deflate" falls back to None.
        /// </summary>
        readonly static Dictionary<string, DownloadItemEncoding> EncodingMatching = new Dictionary<string, DownloadItemEncoding>()
        {
            { "gzip", DownloadItemEncoding.GZip },
            { "deflate", DownloadItemEncoding.Deflate },
        };

        readonly DownloadItemProgression progression;

        internal DownloadItem([NotNull] Uri source)
        {
            Source = source;
            progression = new DownloadItemProgression();
            // Path.GetTempFileName creates a zero-byte file on disk. Each item therefore owns a
            // real file from construction until RemoveDestination deletes it or decoding replaces
            // it.
            Destination = Path.GetTempFileName();
        }

        public Uri Source { get; private set; }

        public string Destination { get; private set; }

        public Exception Error { get; internal set; }

        public DownloadItemState State
        {
            get
            {
                // Reports Success whenever no error is recorded, including before any download has
                // run.
                return Error != null ? DownloadItemState.Failed : DownloadItemState.Success;
            }
        }

        public IDownloadItemProgression Progression
        {
            get { return progression; }
        }

        public void UpdateProgression(long received, long toReceive, int percentage)
        {
            progression.Update(received, toReceive, percentage);
        }

        public void DecodeDataIfNeeded(WebClient webClient)
        {
            if (webClient == null)
            {
                throw new ArgumentNullException("webClient");
            }

            if (Error == null)
            {
                // Reads the client's most recent response headers. This must run right after the
                // item's own download and before the client fetches anything else.
                DownloadItemEncoding encoding = ReadDataEncoding(webClient);
                if (encoding != DownloadItemEncoding.None)
                {
                    // Create a temporary file to hold the decompressed content.
                    string tempFileName = Path.GetTempFileName();

                    try
                    {
                        using (FileStream compressedFileStream = new FileStream(Destination, FileMode.Open, FileAccess.Read))
                        {
                            Stream decompressedStream;
                            switch (encoding)
                            {
                                case DownloadItemEncoding.GZip:
                                    decompressedStream = new GZipStream(compressedFileStream, CompressionMode.Decompress);
                                    Log.Helper.IO().Trace("Decoding gzip data from file '{0}'", Destination);
                                    break;

                                case DownloadItemEncoding.Deflate:
                                    decompressedStream = new DeflateStream(compressedFileStream, CompressionMode.Decompress);
                                    Log.Helper.IO().Trace("Decoding deflate data from file '{0}'", Destination);
                                    break;

                                default:
                                    throw new NotSupportedException();
                            }

                            using (decompressedStream)
                            {
                                using (FileStream tempFileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write))
                                {
                                    decompressedStream.CopyTo(tempFileStream);
                                }
                            }
                        }

                        // The compressed original is deleted and Destination is swapped only once
                        // the copy has finished and every stream above is closed. Deleting a file
                        // that is still open for reading fails on Windows.
                        this.RemoveDestination();
                        Destination = tempFileName;
                    }
                    catch (Exception exception)
                    {
                        Log.Helper.IO().Error(exception, "Error while decoding compressed files");
                        // A decoding failure turns the item into a failed one, and Destination
                        // still names the compressed file. FileDownloader then deletes that file
                        // through RemoveDestination.
                        Error = exception;
                    }
                }
            }
        }

        public void RemoveDestination()
        {
            if (File.Exists(Destination))
            {
                File.Delete(Destination);
            }

            // Clearing Destination marks that the item no longer owns a file. A second call finds
            // nothing, because File.Exists(null) returns false.
            Destination = null;
        }

        static DownloadItemEncoding ReadDataEncoding(WebClient webClient)
        {
            // A missing header is replaced by a non-null value because Dictionary.TryGetValue
            // throws on a null key. That value has no entry, so the result is None.
            string contentEncoding = webClient.ResponseHeaders[HttpResponseHeader.ContentEncoding] ?? string.Empty;

            DownloadItemEncoding encoding;
            if (!EncodingMatching.TryGetValue(contentEncoding, out encoding))
                return DownloadItemEncoding.None;
            return encoding;
        }
    }
}
