// Stand-in for the FlickrNet library (not served by NuGet): the Flickr API calls 006 makes
// (REST methods, photo upload, OAuth 1.0a with HMAC-SHA1 signatures), sent over HTTP to the
// services URL of FlickrSettings.ApiUrl.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace FlickrNet
{
    /// <summary>
    /// One client of the API, signed with the application's key and secret and, once set, the
    /// user's access token.
    /// </summary>
    public class Flickr
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly string apiKey;
        private readonly string sharedSecret;

        public Flickr(string apiKey, string sharedSecret)
        {
            this.apiKey = apiKey;
            this.sharedSecret = sharedSecret;
            HttpTimeout = 100000;
        }

        /// <summary>Raised while a photo is sent, after each block written.</summary>
        public event EventHandler<UploadProgressEventArgs> OnUploadProgress;

        public string OAuthAccessToken { get; set; }

        public string OAuthAccessTokenSecret { get; set; }

        /// <summary>Timeout of each request, in milliseconds.</summary>
        public int HttpTimeout { get; set; }

        #region OAuth

        /// <summary>Asks for a request token; "oob" as callback makes the service show a verifier code.</summary>
        public OAuthRequestToken OAuthGetRequestToken(string callbackUrl)
        {
            var answer = OAuthCall("oauth/request_token", new Dictionary<string, string> { { "oauth_callback", callbackUrl } }, null);
            return new OAuthRequestToken { Token = answer["oauth_token"], TokenSecret = answer["oauth_token_secret"] };
        }

        /// <summary>The page where the user grants the given permission to the request token.</summary>
        public string OAuthCalculateAuthorizationUrl(string requestToken, AuthLevel perms)
        {
            return ServiceUrl("oauth/authorize") + "?oauth_token=" + Uri.EscapeDataString(requestToken) + "&perms=" + perms.ToString().ToLowerInvariant();
        }

        /// <summary>Trades the request token and the user's verifier for an access token, which this instance then uses.</summary>
        public OAuthAccessToken OAuthGetAccessToken(OAuthRequestToken requestToken, string verifier)
        {
            var answer = OAuthCall(
                "oauth/access_token",
                new Dictionary<string, string> { { "oauth_token", requestToken.Token }, { "oauth_verifier", verifier } },
                requestToken.TokenSecret);
            var accessToken = new OAuthAccessToken
            {
                Token = answer["oauth_token"],
                TokenSecret = answer["oauth_token_secret"],
                UserId = answer["user_nsid"],
                Username = answer["username"],
                FullName = answer["fullname"]
            };
            OAuthAccessToken = accessToken.Token;
            OAuthAccessTokenSecret = accessToken.TokenSecret;
            return accessToken;
        }

        #endregion

        #region API methods

        /// <summary>The user the access token belongs to.</summary>
        public FoundUser TestLogin()
        {
            CheckRequiresAuthentication();
            var user = Rest("flickr.test.login").Element("user");
            return new FoundUser { UserId = (string)user.Attribute("id"), UserName = (string)user.Element("username") };
        }

        public void TestLoginAsync(Action<FlickrResult<FoundUser>> callback)
        {
            RunAsync(TestLogin, callback);
        }

        /// <summary>The signed-in user's sets (without their owner: see <see cref="PhotosetsGetInfo"/>).</summary>
        public PhotosetCollection PhotosetsGetList()
        {
            var sets = new PhotosetCollection();
            foreach (var set in Rest("flickr.photosets.getList").Element("photosets").Elements("photoset"))
            {
                sets.Add(ToPhotoset(set));
            }

            return sets;
        }

        public void PhotosetsGetListAsync(Action<FlickrResult<PhotosetCollection>> callback)
        {
            RunAsync(PhotosetsGetList, callback);
        }

        public Photoset PhotosetsGetInfo(string photosetId)
        {
            return ToPhotoset(Rest("flickr.photosets.getInfo", "photoset_id", photosetId).Element("photoset"));
        }

        public void PhotosetsAddPhoto(string photosetId, string photoId)
        {
            Rest("flickr.photosets.addPhoto", "photoset_id", photosetId, "photo_id", photoId);
        }

        public Photoset PhotosetsCreate(string title, string primaryPhotoId)
        {
            var set = ToPhotoset(Rest("flickr.photosets.create", "title", title, "primary_photo_id", primaryPhotoId).Element("photoset"));
            set.Title = title;
            return set;
        }

        /// <summary>Throws <see cref="AuthenticationRequiredException"/> at once without an access token.</summary>
        public void TagsGetListUserRawAsync(Action<FlickrResult<RawTagCollection>> callback)
        {
            // This stub offers the raw-tag list only through this async call, while FlickrNet also
            // has a synchronous TagsGetListUserRaw.
            CheckRequiresAuthentication();
            RunAsync(
                () =>
                {
                    var tags = new RawTagCollection();
                    foreach (var tag in Rest("flickr.tags.getListUserRaw").Element("who").Element("tags").Elements("tag"))
                    {
                        var rawTag = new RawTag { CleanTag = (string)tag.Attribute("clean") };
                        foreach (var raw in tag.Elements("raw"))
                        {
                            rawTag.RawTags.Add(raw.Value);
                        }

                        tags.Add(rawTag);
                    }

                    return tags;
                },
                callback);
        }

        /// <summary>The signed-in user's photostream page.</summary>
        public string UrlsGetUserPhotos()
        {
            CheckRequiresAuthentication();
            return (string)Rest("flickr.urls.getUserPhotos").Element("user").Attribute("url");
        }

        /// <summary>Sends a photo (multipart "photo" field beside the signed fields) and returns its new id.</summary>
        public string UploadPicture(string fileName, string title, string description, string tags, bool isPublic, bool isFamily, bool isFriend)
        {
            CheckRequiresAuthentication();
            using (var file = File.OpenRead(fileName))
            {
                var fields = new Dictionary<string, string>
                {
                    { "is_public", isPublic ? "1" : "0" },
                    { "is_family", isFamily ? "1" : "0" },
                    { "is_friend", isFriend ? "1" : "0" }
                };
                AddIfSet(fields, "title", title);
                AddIfSet(fields, "description", description);
                AddIfSet(fields, "tags", tags);

                var url = ServiceUrl("upload/");
                var signed = SignWithAccessToken("POST", url, fields);
                var boundary = "FLICKR_MIME_" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
                var head = new StringBuilder();
                foreach (var field in signed)
                {
                    head.Append("--").Append(boundary).Append("\r\n")
                        .Append("Content-Disposition: form-data; name=\"").Append(field.Key).Append("\"\r\n\r\n")
                        .Append(field.Value).Append("\r\n");
                }

                head.Append("--").Append(boundary).Append("\r\n")
                    .Append("Content-Disposition: form-data; name=\"photo\"; filename=\"").Append(Path.GetFileName(fileName)).Append("\"\r\n")
                    .Append("Content-Type: ").Append(GetContentType(fileName)).Append("\r\n\r\n");
                var headBytes = Encoding.UTF8.GetBytes(head.ToString());
                var tailBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                long total = headBytes.Length + file.Length + tailBytes.Length;

                var request = CreateRequest(url, "POST");
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.ContentLength = total;
                request.AllowWriteStreamBuffering = false;
                using (var stream = request.GetRequestStream())
                {
                    long sent = 0;
                    stream.Write(headBytes, 0, headBytes.Length);
                    sent += headBytes.Length;
                    var buffer = new byte[64 * 1024];
                    int read;
                    while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, read);
                        sent += read;
                        RaiseUploadProgress(sent, total);
                    }

                    stream.Write(tailBytes, 0, tailBytes.Length);
                    RaiseUploadProgress(total, total);
                }

                return (string)ParseRsp(ReadAnswer(request)).Element("photoid");
            }
        }

        #endregion

        #region HTTP

        private static void RunAsync<T>(Func<T> call, Action<FlickrResult<T>> callback)
        {
            ThreadPool.QueueUserWorkItem(
                state =>
                {
                    var result = new FlickrResult<T>();
                    try
                    {
                        result.Result = call();
                    }
                    catch (Exception e)
                    {
                        result.HasError = true;
                        result.Error = e;
                    }

                    callback(result);
                });
        }

        private static void AddIfSet(IDictionary<string, string> fields, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                fields[name] = value;
            }
        }

        private static string GetContentType(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".tif":
                case ".tiff":
                    return "image/tiff";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>A &lt;photoset id owner url&gt; element with its &lt;title&gt;.</summary>
        private static Photoset ToPhotoset(XElement set)
        {
            return new Photoset
            {
                PhotosetId = (string)set.Attribute("id"),
                OwnerId = (string)set.Attribute("owner"),
                Title = (string)set.Element("title")
            };
        }

        private static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        /// <summary>The answer's &lt;rsp&gt;; an error answer throws <see cref="FlickrApiException"/>.</summary>
        private static XElement ParseRsp(string text)
        {
            var rsp = XElement.Parse(text);
            if ((string)rsp.Attribute("stat") != "ok")
            {
                var error = rsp.Element("err");
                throw new FlickrApiException(
                    error == null ? 0 : (int?)error.Attribute("code") ?? 0,
                    error == null ? text : (string)error.Attribute("msg"));
            }

            return rsp;
        }

        /// <summary>The body of the answer; an HTTP error answer's body too, when it has one.</summary>
        private static string ReadAnswer(HttpWebRequest request)
        {
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                if (e.Response == null)
                {
                    throw;
                }

                using (var reader = new StreamReader(e.Response.GetResponseStream()))
                {
                    var body = reader.ReadToEnd();
                    if (!body.TrimStart().StartsWith("<", StringComparison.Ordinal))
                    {
                        throw;
                    }

                    return body;
                }
            }
        }

        private void RaiseUploadProgress(long sent, long total)
        {
            var handler = OnUploadProgress;
            if (handler != null)
            {
                handler(this, new UploadProgressEventArgs(sent, total));
            }
        }

        private void CheckRequiresAuthentication()
        {
            if (string.IsNullOrEmpty(OAuthAccessToken))
            {
                throw new AuthenticationRequiredException();
            }
        }

        private string ServiceUrl(string path)
        {
            var root = FlickrSettings.Default.ApiUrl;
            return (root.EndsWith("/", StringComparison.Ordinal) ? root : root + "/") + path;
        }

        private HttpWebRequest CreateRequest(string url, string method)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = HttpTimeout;
            request.ReadWriteTimeout = HttpTimeout;
            return request;
        }

        /// <summary>Calls a REST method (POST form, "rest" format) with name/value pairs as arguments.</summary>
        private XElement Rest(string method, params string[] arguments)
        {
            var fields = new Dictionary<string, string> { { "method", method } };
            for (int i = 0; i + 1 < arguments.Length; i += 2)
            {
                fields[arguments[i]] = arguments[i + 1];
            }

            var url = ServiceUrl("rest/");
            var body = Encoding.UTF8.GetBytes(string.Join("&", SignWithAccessToken("POST", url, fields).Select(p => Escape(p.Key) + "=" + Escape(p.Value))));
            var request = CreateRequest(url, "POST");
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            return ParseRsp(ReadAnswer(request));
        }

        /// <summary>Adds the API key and, once signed in, the access token and the OAuth signature.</summary>
        private IDictionary<string, string> SignWithAccessToken(string method, string url, IDictionary<string, string> fields)
        {
            var all = new Dictionary<string, string>(fields) { { "api_key", apiKey } };
            if (string.IsNullOrEmpty(OAuthAccessToken))
            {
                return all;
            }

            all["oauth_token"] = OAuthAccessToken;
            return Sign(method, url, all, OAuthAccessTokenSecret);
        }

        /// <summary>OAuth 1.0a: adds the oauth_* fields and the HMAC-SHA1 signature of method, URL and sorted fields.</summary>
        private IDictionary<string, string> Sign(string method, string url, IDictionary<string, string> fields, string tokenSecret)
        {
            var all = new SortedDictionary<string, string>(fields, StringComparer.Ordinal)
            {
                ["oauth_consumer_key"] = apiKey,
                ["oauth_nonce"] = Guid.NewGuid().ToString("N"),
                ["oauth_timestamp"] = ((long)(DateTime.UtcNow - Epoch).TotalSeconds).ToString(CultureInfo.InvariantCulture),
                ["oauth_signature_method"] = "HMAC-SHA1",
                ["oauth_version"] = "1.0"
            };
            var baseString = method + "&" + Escape(url) + "&" + Escape(string.Join("&", all.Select(p => Escape(p.Key) + "=" + Escape(p.Value))));
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(sharedSecret) + "&" + Escape(tokenSecret))))
            {
                all["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }

            return all;
        }

        /// <summary>A GET to an OAuth endpoint; its answer is a form-encoded list. A refusal throws <see cref="OAuthException"/>.</summary>
        private IDictionary<string, string> OAuthCall(string path, IDictionary<string, string> fields, string tokenSecret)
        {
            var url = ServiceUrl(path);
            var query = string.Join("&", Sign("GET", url, fields, tokenSecret).Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
            var request = CreateRequest(url + "?" + query, "GET");
            string body;
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                if (e.Response == null)
                {
                    throw;
                }

                using (var reader = new StreamReader(e.Response.GetResponseStream()))
                {
                    throw new OAuthException(reader.ReadToEnd(), e);
                }
            }

            var answer = HttpUtility.ParseQueryString(body);
            if (answer["oauth_token"] == null)
            {
                throw new OAuthException(body, null);
            }

            return answer.AllKeys.Where(k => k != null).ToDictionary(k => k, k => answer[k]);
        }

        #endregion
    }
}
