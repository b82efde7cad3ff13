// Stand-in for the Mixpanel client library (not served by NuGet): the client, event and
// properties types that 079's MixpanelBackend calls; Track posts the event to the track endpoint.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace Mixpanel
{
    /// <summary>
    /// Sends tracking events to the Mixpanel HTTP API (/track, form field "data" holding the
    /// base64 of the JSON event).
    /// </summary>
    public class MixpanelClient
    {
        private static readonly MixpanelClient CurrentClient = new MixpanelClient();

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>The process-wide client.</summary>
        public static MixpanelClient GetCurrentClient()
        {
            return CurrentClient;
        }

        /// <summary>The track endpoint events are posted to; set by the caller from its settings.</summary>
        public string TrackUrl { get; set; }

        /// <summary>Seconds since 1970-01-01 UTC, as Mixpanel's "time" property expects.</summary>
        public static long ToEpochTime(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }

        /// <summary>Posts the event synchronously; throws if the endpoint is unset, unreachable or refuses it.</summary>
        public void Track(TrackingEvent trackingEvent)
        {
            if (trackingEvent == null)
            {
                throw new ArgumentNullException("trackingEvent");
            }

            if (string.IsNullOrEmpty(TrackUrl))
            {
                throw new InvalidOperationException("No Mixpanel track URL is set.");
            }

            var json = new JavaScriptSerializer().Serialize(new Dictionary<string, object>
            {
                { "event", trackingEvent.Name },
                { "properties", trackingEvent.Properties.All.ToDictionary(p => p.Key, p => ToJsonValue(p.Value)) }
            });
            var body = Encoding.ASCII.GetBytes("data=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(json))));

            var request = (HttpWebRequest)WebRequest.Create(TrackUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // The API answers "1" when it accepted the event and "0" when it did not.
                if (reader.ReadToEnd().Trim() == "0")
                {
                    throw new InvalidOperationException(string.Format("Mixpanel refused event '{0}'.", trackingEvent.Name));
                }
            }
        }

        /// <summary>Numbers, booleans and strings stay as they are, lists become arrays, anything else its text.</summary>
        private static object ToJsonValue(object value)
        {
            if (value == null || value is string || value is bool || value.GetType().IsPrimitive || value is decimal)
            {
                return value;
            }

            var values = value as IEnumerable;
            if (values != null)
            {
                return values.Cast<object>().Select(ToJsonValue).ToArray();
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>An event name with its properties.</summary>
    public class TrackingEvent
    {
        public TrackingEvent(string name, TrackingEventProperties properties)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            Name = name;
            Properties = properties;
        }

        public string Name { get; private set; }

        public TrackingEventProperties Properties { get; private set; }
    }

    /// <summary>The properties of an event; All holds every property sent, the token, distinct id and time included.</summary>
    public class TrackingEventProperties
    {
        public TrackingEventProperties(string token)
        {
            All = new Dictionary<string, object>();
            All["token"] = token;
        }

        public IDictionary<string, object> All { get; private set; }

        public string DistinctId
        {
            get { return (string)Get("distinct_id"); }
            set { All["distinct_id"] = value; }
        }

        public long Time
        {
            get { return (long)(Get("time") ?? 0L); }
            set { All["time"] = value; }
        }

        private object Get(string key)
        {
            object value;
            return All.TryGetValue(key, out value) ? value : null;
        }
    }
}
