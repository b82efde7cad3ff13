// Stand-in for the Facebook C# SDK (not served by NuGet): the Graph API client 068 calls. GET
// and POST go over HTTP to FacebookSettings.GraphUrl; a POST with a FacebookMediaStream value is
// sent as multipart/form-data. Answers are parsed into JsonObject/JsonArray; error answers throw
// FacebookOAuthException/FacebookApiException, network failures WebExceptionWrapper.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Facebook
{
    public class FacebookClient
    {
        private const string LoginDialogUrl = "https://www.facebook.com/dialog/oauth";

        private Func<Uri, HttpWebRequestWrapper> httpWebRequestFactory;

        public FacebookClient()
        {
        }

        public FacebookClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        /// <summary>Raised while a POST body is sent, after each block written.</summary>
        public event EventHandler<FacebookUploadProgressChangedEventArgs> UploadProgressChanged;

        /// <summary>Sent as "access_token" with every call when set.</summary>
        public string AccessToken { get; set; }

        /// <summary>Creates the request of each call (to set timeouts, for example).</summary>
        public void SetHttpWebRequestFactory(Func<Uri, HttpWebRequestWrapper> factory)
        {
            httpWebRequestFactory = factory;
        }

        /// <summary>The login dialog's URL with the given parameters (client_id, redirect_uri, scope, ...) as its query.</summary>
        public Uri GetLoginUrl(object parameters)
        {
            return new Uri(LoginDialogUrl + "?" + ToQuery(ToDictionary(parameters)));
        }

        public object Get(string path, object parameters)
        {
            var request = CreateRequest(GraphUri(path, ToQuery(WithAccessToken(parameters))));
            request.Method = "GET";
            return ReadAnswer(request, null, CancellationToken.None);
        }

        /// <summary>A POST on a worker task; cancelling the token stops sending between blocks.</summary>
        public Task<object> PostTaskAsync(string path, object parameters, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(() => Post(path, parameters, cancellationToken), cancellationToken);
        }

        private static IDictionary<string, object> ToDictionary(object parameters)
        {
            var dictionary = parameters as IDictionary<string, object>;
            if (dictionary != null)
            {
                return new Dictionary<string, object>(dictionary);
            }

            var fields = new Dictionary<string, object>();
            if (parameters != null)
            {
                foreach (var property in parameters.GetType().GetProperties())
                {
                    fields[property.Name] = property.GetValue(parameters, null);
                }
            }

            return fields;
        }

        private static string Text(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string ToQuery(IDictionary<string, object> fields)
        {
            return string.Join("&", fields.Where(p => p.Value != null).Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Text(p.Value))));
        }

        private static Uri GraphUri(string path, string query)
        {
            var root = FacebookSettings.Default.GraphUrl;
            var url = (root.EndsWith("/", StringComparison.Ordinal) ? root : root + "/") + path.TrimStart('/');
            return new Uri(string.IsNullOrEmpty(query) ? url : url + "?" + query);
        }

        /// <summary>The Graph error an answer carries, or null.</summary>
        private static FacebookApiException ToException(string body)
        {
            JsonObject answer;
            try
            {
                answer = JsonObject.Parse(body) as JsonObject;
            }
            catch (ArgumentException)
            {
                return null;
            }

            object value;
            var error = answer != null && answer.TryGetValue("error", out value) ? value as JsonObject : null;
            if (error == null)
            {
                return null;
            }

            object message, type, code;
            error.TryGetValue("message", out message);
            error.TryGetValue("type", out type);
            error.TryGetValue("code", out code);
            var errorCode = code == null ? 0 : Convert.ToInt32(code, CultureInfo.InvariantCulture);
            return "OAuthException".Equals(type)
                       ? new FacebookOAuthException(Text(message), Text(type), errorCode)
                       : new FacebookApiException(Text(message), Text(type), errorCode);
        }

        private IDictionary<string, object> WithAccessToken(object parameters)
        {
            var fields = ToDictionary(parameters);
            if (!string.IsNullOrEmpty(AccessToken) && !fields.ContainsKey("access_token"))
            {
                fields["access_token"] = AccessToken;
            }

            return fields;
        }

        private HttpWebRequest CreateRequest(Uri uri)
        {
            return httpWebRequestFactory != null ? httpWebRequestFactory(uri).Request : (HttpWebRequest)WebRequest.Create(uri);
        }

        /// <summary>
        /// POST is reachable here only through PostTaskAsync; the real SDK also has a public
        /// synchronous Post.
        /// </summary>
        private object Post(string path, object parameters, CancellationToken cancellationToken)
        {
            var fields = WithAccessToken(parameters);
            var request = CreateRequest(GraphUri(path, null));
            request.Method = "POST";
            var parts = new List<object>();
            if (fields.Values.Any(v => v is FacebookMediaStream))
            {
                var boundary = "FBSTANDIN" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                foreach (var field in fields.Where(p => p.Value != null))
                {
                    var media = field.Value as FacebookMediaStream;
                    var head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"";
                    if (media == null)
                    {
                        parts.Add(Encoding.UTF8.GetBytes(head + "\r\n\r\n" + Text(field.Value) + "\r\n"));
                    }
                    else
                    {
                        parts.Add(Encoding.UTF8.GetBytes(head + "; filename=\"" + media.FileName + "\"\r\nContent-Type: " + media.ContentType + "\r\n\r\n"));
                        parts.Add(media.GetValue());
                        parts.Add(Encoding.UTF8.GetBytes("\r\n"));
                    }
                }

                parts.Add(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
            }
            else
            {
                request.ContentType = "application/x-www-form-urlencoded";
                parts.Add(Encoding.UTF8.GetBytes(ToQuery(fields)));
            }

            return ReadAnswer(request, parts, cancellationToken);
        }

        /// <summary>Sends the body parts (byte arrays and streams), then reads and parses the answer.</summary>
        private object ReadAnswer(HttpWebRequest request, IList<object> parts, CancellationToken cancellationToken)
        {
            try
            {
                if (parts != null)
                {
                    long total = parts.Sum(p => p is byte[] ? ((byte[])p).Length : ((Stream)p).Length);
                    request.ContentLength = total;
                    request.AllowWriteStreamBuffering = false;
                    using (var stream = request.GetRequestStream())
                    {
                        long sent = 0;
                        var buffer = new byte[64 * 1024];
                        foreach (var part in parts)
                        {
                            var source = part as Stream ?? new MemoryStream((byte[])part);
                            int read;
                            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                cancellationToken.ThrowIfCancellationRequested();
                                stream.Write(buffer, 0, read);
                                sent += read;
                                RaiseUploadProgressChanged(sent, total);
                            }
                        }
                    }
                }

                string body;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                }

                var error = ToException(body);
                if (error != null)
                {
                    throw error;
                }

                return JsonObject.Parse(body);
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    using (var reader = new StreamReader(e.Response.GetResponseStream()))
                    {
                        var error = ToException(reader.ReadToEnd());
                        if (error != null)
                        {
                            throw error;
                        }
                    }
                }

                throw new WebExceptionWrapper(e);
            }
        }

        private void RaiseUploadProgressChanged(long sent, long total)
        {
            var handler = UploadProgressChanged;
            if (handler != null)
            {
                handler(this, new FacebookUploadProgressChangedEventArgs(sent, total));
            }
        }
    }
}
