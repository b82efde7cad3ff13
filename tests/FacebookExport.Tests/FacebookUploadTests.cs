using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Facebook;
using FacebookExport;
using FacebookExport.Exceptions;
using FacebookExport.Models;
using FacebookExport.Session;
using FacebookExport.Upload;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using Moq;
using Solvanex.Export.Common.Exception;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Interfaces.ExportStatus;
using Xunit;

namespace FacebookExport.Tests
{
    /// <summary>
    /// The plug-in's upload task (045's PhotoUploadTaskFactory fed with the Facebook client and
    /// upload-info factories, as FacebookExportPlugin builds it) against a Graph API on 127.0.0.1.
    /// </summary>
    public class FacebookUploadTests : IDisposable
    {
        private const string Granted = "{\"data\":[{\"permission\":\"public_profile\",\"status\":\"granted\"},{\"permission\":\"user_photos\",\"status\":\"granted\"},{\"permission\":\"publish_actions\",\"status\":\"granted\"}]}";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "FacebookExportTests-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener server = new HttpListener();
        private readonly List<string> requests = new List<string>();
        private readonly string photo;

        public FacebookUploadTests()
        {
            Directory.CreateDirectory(folder);
            photo = Path.Combine(folder, "photo.jpg");
            File.WriteAllText(photo, "JPEG-BYTES");

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = string.Format("http://127.0.0.1:{0}/graph/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            server.Prefixes.Add(url);
            server.Start();
            FacebookSettings.Default["GraphUrl"] = url;
            FacebookExport.Properties.Settings.Default["AccessToken"] = "saved-token";
        }

        public void Dispose()
        {
            server.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UploadSendsThePhotoToTheAlbumAndMapsTheErrorAnswer()
        {
            var progression = Upload(request => request.StartsWith("GET")
                                                     ? Tuple.Create(200, Granted)
                                                     : Tuple.Create(400, "{\"error\":{\"message\":\"(#324) Requires upload file\",\"type\":\"GraphMethodException\",\"code\":324}}"));

            Assert.Equal(2, requests.Count);
            Assert.StartsWith("GET /graph/v2.0/me/permissions?access_token=saved-token", requests[0]);
            var upload = requests[1];
            Assert.StartsWith("POST /graph/555/photos", upload);
            Assert.Contains("name=\"source\"; filename=\"photo.jpg\"\r\nContent-Type: image/jpg\r\n\r\nJPEG-BYTES\r\n", upload);
            Assert.Contains("name=\"access_token\"\r\n\r\nsaved-token\r\n", upload);

            Assert.Equal(ProgressionStatus.Error, progression.Status);
            var error = Assert.IsType<FacebookConnectorException>(Assert.IsType<ExportException>(progression.Error).InnerException);
            Assert.Equal(FacebookError.UploadFailure, error.ErrorCode);
        }

        [Fact]
        public void UploadSendsNothingWhenAPermissionIsNotGranted()
        {
            var progression = Upload(request => Tuple.Create(200, Granted.Replace("\"publish_actions\",\"status\":\"granted\"", "\"publish_actions\",\"status\":\"declined\"")));

            Assert.Single(requests);
            var error = Assert.IsType<FacebookConnectorException>(Assert.IsType<ExportException>(progression.Error).InnerException);
            Assert.Equal(FacebookError.PermissionError, error.ErrorCode);
        }

        /// <summary>Runs an upload of the photo to album 555 while the server answers each request (status, body).</summary>
        private IProgression Upload(Func<string, Tuple<int, string>> answer)
        {
            var serving = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = server.GetContext();
                        string request;
                        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        {
                            request = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + "\n" + reader.ReadToEnd();
                        }

                        lock (requests)
                        {
                            requests.Add(request);
                        }

                        var reply = answer(request);
                        var bytes = Encoding.UTF8.GetBytes(reply.Item2);
                        context.Response.StatusCode = reply.Item1;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }) { IsBackground = true };
            serving.Start();

            var item = new Mock<IPhotoUploadExportItem>();
            item.SetupGet(x => x.Name).Returns("photo.jpg");
            item.SetupGet(x => x.SourcePath).Returns(photo);
            var session = new FacebookExportSession(new[] { item.Object }) { ExportOriginalImages = true, Album = new FacebookAlbum("555", "Trip") };

            IProgression uploadProgression = null;
            var controller = new Mock<IExportStatusController>();
            controller.Setup(x => x.RegisterExportProgression(It.IsAny<IProgression>())).Callback<IProgression>(p => uploadProgression = p);
            var status = new Mock<IExportStatusService>();
            status.Setup(x => x.GetController(It.IsAny<Solvanex.Export.Interfaces.ExportItem.IExportItem>())).Returns(controller.Object);
            var network = new Mock<INetworkConnectionHelper>();
            network.SetupGet(x => x.IsConnectedToInternet).Returns(true);

            var factory = new PhotoUploadTaskFactory(
                status.Object,
                new Mock<IProcessingService>().Object,
                new Mock<INoiseCorrectionHelper>().Object,
                new FacebookClientFactory(network.Object),
                new FacebookPhotoUploadInfosFactory());
            var task = factory.Create(session);
            task.Execute();
            task.WaitForCompletion();
            return uploadProgression;
        }
    }
}
