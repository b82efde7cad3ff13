/*
 * Provides two doubles for the activation tests. TestActivation holds a licence state set field by
 * field, with a fixed product name and version 9, and its Invalidate changes nothing. SoapServer
 * takes a free loopback port and listens under its /activation/ prefix. On a background task it
 * serves exactly one request: it keeps the request body in Request and answers with a SOAP
 * envelope built from the operation name, the result text and the licence text. Url is the address
 * to give the client, and Dispose closes the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LandeZaActivation;

namespace DopActivation.Tests
{
    /// <summary>An OpticsPro licence in the state a test sets (a feature's injection constructor takes it).</summary>
    public class TestActivation : IOpticsProActivation
    {
        public string ProductName { get { return "OpticsPro"; } }
        public string DemoProductName { get { return "OpticsPro"; } }
        public string ProductVersion { get { return "9"; } }
        public string DemoProductVersion { get { return "9"; } }
        public int DemoRemainingDays { get; set; }
        public int DemoTotalDays { get; set; }
        public bool IsDemo { get; set; }
        public bool IsActivated { get; set; }
        public bool IsValid { get; set; }
        public string ActivationCode { get; set; }
        public bool IsExpired { get; set; }
        public bool IsClockInvalid { get; set; }
        public bool IsElite { get; set; }
        public bool IsEssential { get; set; }
        public void Invalidate() { }
    }

    /// <summary>
    /// The activation web service on 127.0.0.1: it answers one SOAP call with an error code and a
    /// licence, and keeps the request it got.
    /// </summary>
    public sealed class SoapServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Task serving;

        public SoapServer(string operation, string errorType, string license)
        {
            // Binding port 0 lets the system pick a free port; the probe is stopped so that the
            // HTTP listener can take the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/activation/WSActivation.asmx";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/activation/");
            listener.Start();
            serving = Task.Run(() =>
            {
                // This call blocks until the first request arrives; only that one request is
                // served.
                var context = listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    // Request is set before the response is written, so once the client has the
                    // answer the body is ready for the test.
                    Request = reader.ReadToEnd();
                }

                // Example: the arguments AskDemo, NoError and a licence give an AskDemoResponse
                // that holds an AskDemoResult element with NoError, followed by a license element
                // with the licence text.
                string answer = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                    + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<" + operation + "Response xmlns=\"http://activation.example/Activation\">"
                    + "<" + operation + "Result>" + errorType + "</" + operation + "Result><license>" + license + "</license>"
                    + "</" + operation + "Response></soap:Body></soap:Envelope>";
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/xml; charset=utf-8";
                // The length is that of the UTF-8 bytes, not of the string.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
        }

        public string Url { get; private set; }

        public string Request { get; private set; }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
