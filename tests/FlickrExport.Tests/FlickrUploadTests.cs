/*
 * Points the Flickr client at a local test server, stores a saved access token, and writes a small
 * photo file for each test. Upload runs a one-item session's upload task while the server answers
 * each request with a body chosen by the test. Both tests then check the raw request texts
 * collected by the server. One test covers the upload fields and how an error answer is mapped;
 * the other covers adding the photo to an existing set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlickrExport;
using FlickrExport.Exceptions;
using FlickrExport.Interfaces;
using FlickrExport.Session;
using FlickrExport.Upload;
using FlickrNet;
using LandeZa.OpticsPro.Interfaces.Progression;
using Moq;
using Solvanex.Export.Common.Exception;
using Solvanex.Export.Common.Interfaces.Upload;
using UploadTestSupport;
using Xunit;

namespace FlickrExport.Tests
{
    /// <summary>
    /// The plug-in's upload task (045's PhotoUploadTaskFactory fed with the Flickr client and
    /// upload-info factories, as FlickrExportPlugin builds it) against a Flickr API on 127.0.0.1.
    /// </summary>
    public class FlickrUploadTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "FlickrExportTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The server records every request it receives, and the tests read that record through
        /// requests.
        /// </summary>
        private readonly UploadTestHost server = new UploadTestHost("services", true);
        private readonly List<string> requests;
        private readonly string photo;

        public FlickrUploadTests()
        {
            Directory.CreateDirectory(folder);
            photo = Path.Combine(folder, "photo.jpg");
            // This text is what the multipart upload body must carry, checked word for word in the
            // first test.
            File.WriteAllText(photo, "JPEG-BYTES");

            requests = server.Requests;
            // The settings objects are static defaults, so this points every Flickr client in the
            // process at the local server.
            FlickrSettings.Default["ApiUrl"] = server.Url;
            // The upload signs its requests with this saved token; the first test finds it in the
            // oauth_token field.
            FlickrExport.Properties.Settings.Default["AccessToken"] = "saved-token";
            FlickrExport.Properties.Settings.Default["AccessTokenSecret"] = "saved-secret";
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UploadSendsThePhotoWithItsFieldsAndMapsTheErrorAnswer()
        {
            var session = CreateSession();
            session.Tags = "sea \"New York\"";
            session.Privacy = FlickrPrivacy.Private;
            // Private shared with Family gives is_public 0, is_family 1 and is_friend 0.
            session.VisibleTo = FlickrVisibility.Family;

            // A fail answer with code 6 ends the progression in Error. The error is an
            // ExportException wrapping a FlickrConnectorException whose code is
            // UploadLimitExceeded.
            var progression = Upload(session, body => "<rsp stat=\"fail\"><err code=\"6\" msg=\"Filesize was too large\" /></rsp>");

            // Exactly one request is made: after the failed upload, nothing else is sent.
            var upload = requests.Single();
            Assert.StartsWith("POST /services/upload/", upload);
            Assert.Contains("filename=\"photo.jpg\"", upload);
            // In a multipart part, the content follows the blank line after the part headers and
            // ends with CRLF.
            Assert.Contains("\r\n\r\nJPEG-BYTES\r\n", upload);
            Assert.Contains(Field("tags", "sea \"New York\""), upload);
            Assert.Contains(Field("is_public", "0"), upload);
            Assert.Contains(Field("is_family", "1"), upload);
            Assert.Contains(Field("is_friend", "0"), upload);
            Assert.Contains(Field("oauth_token", "saved-token"), upload);
            Assert.Contains("name=\"oauth_signature\"", upload);

            Assert.Equal(ProgressionStatus.Error, progression.Status);
            var error = Assert.IsType<FlickrConnectorException>(Assert.IsType<ExportException>(progression.Error).InnerException);
            Assert.Equal(FlickrError.UploadLimitExceeded, error.ErrorCode);
        }

        [Fact]
        public void UploadAddsThePhotoToTheSetOfTheSameTitle()
        {
            var session = CreateSession();
            session.PhotoSet = "Holidays";

            // The answer depends on the request body. getList returns two sets, addPhoto returns
            // plain ok, and anything else is taken as the upload and answered with photo id 4242.
            var progression = Upload(
                session,
                body => body.Contains("flickr.photosets.getList")
                            ? "<rsp stat=\"ok\"><photosets><photoset id=\"71\"><title>Work</title></photoset><photoset id=\"72\"><title>Holidays</title></photoset></photosets></rsp>"
                            : body.Contains("flickr.photosets.addPhoto")
                                ? "<rsp stat=\"ok\" />"
                                : "<rsp stat=\"ok\"><photoid>4242</photoid></rsp>");

            Assert.Equal(ProgressionStatus.Finished, progression.Status);
            // The order is fixed: first the upload, then the set list, then the add to the set.
            Assert.Equal(3, requests.Count);
            Assert.StartsWith("POST /services/upload/", requests[0]);
            Assert.Contains("method=flickr.photosets.getList", requests[1]);
            Assert.Contains("method=flickr.photosets.addPhoto", requests[2]);
            // The title Holidays matches set 72 and not set 71 (Work), and the id 4242 from the
            // upload answer is passed on.
            Assert.Contains("photoset_id=72", requests[2]);
            Assert.Contains("photo_id=4242", requests[2]);
        }

        private static string Field(string name, string value)
        {
            // Builds the text of a form-data field as it appears in the body, for example
            // name="is_public", a blank line, 0, then CRLF.
            return "name=\"" + name + "\"\r\n\r\n" + value + "\r\n";
        }

        private FlickrExportSession CreateSession()
        {
            var item = new Mock<IPhotoUploadExportItem>();
            item.SetupGet(x => x.Name).Returns("photo.jpg");
            item.SetupGet(x => x.SourcePath).Returns(photo);
            // ExportOriginalImages sends the source file itself, which is why its text appears in
            // the upload body.
            return new FlickrExportSession(new[] { item.Object }) { ExportOriginalImages = true };
        }

        /// <summary>Runs the session's upload task while the server answers each request with <paramref name="answer"/> of it.</summary>
        private IProgression Upload(FlickrExportSession session, Func<string, string> answer)
        {
            // Every request is answered with status 200, so the outcome depends only on the XML
            // body.
            return server.Upload(session, new FlickrClientFactory(UploadTestHost.Online()), new FlickrPhotoUploadInfosFactory(), request => Tuple.Create(200, answer(request)));
        }
    }
}
