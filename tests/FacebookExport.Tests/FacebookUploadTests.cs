/*
 * Runs the plug-in's photo upload task against a local HTTP host that records each raw request and
 * answers through a callback. The tests check what is sent and how failures are mapped. The
 * constructor writes a small photo file, points the Graph URL setting at the host and stores an
 * access token in settings; Dispose stops the host and deletes the folder. Upload builds a
 * one-item session for album "555" and runs it through the host. The permissions request comes
 * first, and when a permission is declined no upload request follows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook;
using FacebookExport;
using FacebookExport.Exceptions;
using FacebookExport.Models;
using FacebookExport.Session;
using FacebookExport.Upload;
using LandeZa.OpticsPro.Interfaces.Progression;
using Moq;
using Solvanex.Export.Common.Exception;
using Solvanex.Export.Common.Interfaces.Upload;
using UploadTestSupport;
using Xunit;

namespace FacebookExport.Tests
{
    /// <summary>
    /// The plug-in's upload task (045's PhotoUploadTaskFactory fed with the Facebook client and
    /// upload-info factories, as FacebookExportPlugin builds it) against a Graph API on 127.0.0.1.
    /// </summary>
    public class FacebookUploadTests : IDisposable
    {
        /// <summary>
        /// All three permissions are "granted"; the second test edits only the publish_actions
        /// status.
        /// </summary>
        private const string Granted = "{\"data\":[{\"permission\":\"public_profile\",\"status\":\"granted\"},{\"permission\":\"user_photos\",\"status\":\"granted\"},{\"permission\":\"publish_actions\",\"status\":\"granted\"}]}";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "FacebookExportTests-" + Guid.NewGuid().ToString("N"));
        private readonly UploadTestHost server = new UploadTestHost("graph", false);
        /// <summary>
        /// The host's own list, read after an upload to inspect each raw request in order.
        /// </summary>
        private readonly List<string> requests;
        private readonly string photo;

        public FacebookUploadTests()
        {
            Directory.CreateDirectory(folder);
            photo = Path.Combine(folder, "photo.jpg");
            File.WriteAllText(photo, "JPEG-BYTES");

            requests = server.Requests;
            // Points the client at the local host; these settings are process-wide, so each test
            // instance sets them again.
            FacebookSettings.Default["GraphUrl"] = server.Url;
            FacebookExport.Properties.Settings.Default["AccessToken"] = "saved-token";
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UploadSendsThePhotoToTheAlbumAndMapsTheErrorAnswer()
        {
            // GET requests get the permissions answer; every other request, which here is the
            // photo POST, gets a 400 with Graph error code 324.
            var progression = Upload(request => request.StartsWith("GET")
                                                     ? Tuple.Create(200, Granted)
                                                     : Tuple.Create(400, "{\"error\":{\"message\":\"(#324) Requires upload file\",\"type\":\"GraphMethodException\",\"code\":324}}"));

            // Exactly two requests go out: the permission check, then the upload.
            Assert.Equal(2, requests.Count);
            Assert.StartsWith("GET /graph/v2.0/me/permissions?access_token=saved-token", requests[0]);
            var upload = requests[1];
            Assert.StartsWith("POST /graph/555/photos", upload);
            // The multipart part carries the file name, content type image/jpg and the photo
            // file's text unchanged.
            Assert.Contains("name=\"source\"; filename=\"photo.jpg\"\r\nContent-Type: image/jpg\r\n\r\nJPEG-BYTES\r\n", upload);
            Assert.Contains("name=\"access_token\"\r\n\r\nsaved-token\r\n", upload);

            Assert.Equal(ProgressionStatus.Error, progression.Status);
            // The Graph error arrives wrapped: an ExportException whose inner
            // FacebookConnectorException carries UploadFailure.
            var error = Assert.IsType<FacebookConnectorException>(Assert.IsType<ExportException>(progression.Error).InnerException);
            Assert.Equal(FacebookError.UploadFailure, error.ErrorCode);
        }

        [Fact]
        public void UploadSendsNothingWhenAPermissionIsNotGranted()
        {
            var progression = Upload(request => Tuple.Create(200, Granted.Replace("\"publish_actions\",\"status\":\"granted\"", "\"publish_actions\",\"status\":\"declined\"")));

            // Only the permissions GET was sent; nothing was uploaded.
            Assert.Single(requests);
            var error = Assert.IsType<FacebookConnectorException>(Assert.IsType<ExportException>(progression.Error).InnerException);
            Assert.Equal(FacebookError.PermissionError, error.ErrorCode);
        }

        /// <summary>Runs an upload of the photo to album 555 while the server answers each request (status, body).</summary>
        private IProgression Upload(Func<string, Tuple<int, string>> answer)
        {
            var item = new Mock<IPhotoUploadExportItem>();
            item.SetupGet(x => x.Name).Returns("photo.jpg");
            item.SetupGet(x => x.SourcePath).Returns(photo);
            // With ExportOriginalImages set, the body carries SourcePath's bytes as they are, as
            // the first test asserts.
            var session = new FacebookExportSession(new[] { item.Object }) { ExportOriginalImages = true, Album = new FacebookAlbum("555", "Trip") };

            return server.Upload(session, new FacebookClientFactory(UploadTestHost.Online()), new FacebookPhotoUploadInfosFactory(), answer);
        }
    }
}
