/*
 * Hosts a local HTTP endpoint for upload tests and drives an upload task against it. The
 * constructor reserves a free loopback port and starts an HttpListener on Url. Upload starts a
 * background thread that, for each request, appends the request's method, its path with query and
 * its body to Requests, then replies with the status and body that the answer callback chooses.
 * Upload then runs a task from PhotoUploadTaskFactory with mocked status, processing and noise
 * helpers, waits for it, and returns the progression that the task registered. Dispose closes the
 * listener, which ends the serving loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Progression;
using Moq;
using Solvanex.Export.Common.Interfaces.Upload;
using Solvanex.Export.Common.Tasks;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.Session;

namespace UploadTestSupport
{
    /// <summary>
    /// The web service of an upload plug-in, on 127.0.0.1 (the test points the plug-in's settings
    /// at <see cref="Url"/>): it records each request ("METHOD path?query\nbody") and answers it.
    /// <see cref="Upload"/> runs the upload task as the plug-ins build it: 045's
    /// PhotoUploadTaskFactory fed with the plug-in's client and upload-info factories.
    /// </summary>
    public sealed class UploadTestHost : IDisposable
    {
        private readonly HttpListener server = new HttpListener();
        private readonly bool unescapeBody;

        public UploadTestHost(string path, bool unescapeBody)
        {
            // Port 0 lets the system choose a free loopback port; the probe only learns that
            // number and is stopped, so the listener can bind the port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = string.Format("http://127.0.0.1:{0}/{1}/", ((IPEndPoint)probe.LocalEndpoint).Port, path);
            probe.Stop();
            server.Prefixes.Add(Url);
            server.Start();
            this.unescapeBody = unescapeBody;
        }

        public string Url { get; private set; }

        public List<string> Requests { get; } = new List<string>();

        /// <summary>Runs the session's upload task while the server answers each request (status, body).</summary>
        public IProgression Upload(IExportSession session, IPhotoUploadClientFactory<IPhotoUploadClient> clients, IPhotoUploadInfosFactory infos, Func<string, Tuple<int, string>> answer)
        {
            var serving = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Blocks until the next request; once Dispose closes the listener, this
                        // call throws, and the empty catches below end the thread quietly.
                        var context = server.GetContext();
                        string request;
                        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        {
                            var body = reader.ReadToEnd();
                            // With unescapeBody set, a form body such as "t=a%20b" is recorded as
                            // "t=a b".
                            request = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + "\n" + (unescapeBody ? Uri.UnescapeDataString(body) : body);
                        }

                        lock (Requests)
                        {
                            Requests.Add(request);
                        }

                        // The answer callback sees the same recorded text and returns the status
                        // code first and the body second.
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

            IProgression uploadProgression = null;
            var controller = new Mock<IExportStatusController>();
            // Keeps whatever progression the task registers; if the task registers none, Upload
            // returns null.
            controller.Setup(x => x.RegisterExportProgression(It.IsAny<IProgression>())).Callback<IProgression>(p => uploadProgression = p);
            var status = new Mock<IExportStatusService>();
            status.Setup(x => x.GetController(It.IsAny<Solvanex.Export.Interfaces.ExportItem.IExportItem>())).Returns(controller.Object);

            var factory = new PhotoUploadTaskFactory(status.Object, new Mock<IProcessingService>().Object, new Mock<INoiseCorrectionHelper>().Object, clients, infos);
            var task = factory.Create(session);
            task.Execute();
            // Waiting for completion means the requests the task made have been recorded before
            // Upload returns.
            task.WaitForCompletion();
            return uploadProgression;
        }

        /// <summary>A network check that finds the machine online.</summary>
        public static INetworkConnectionHelper Online()
        {
            var network = new Mock<INetworkConnectionHelper>();
            network.SetupGet(x => x.IsConnectedToInternet).Returns(true);
            return network.Object;
        }

        public void Dispose()
        {
            server.Close();
        }
    }
}
