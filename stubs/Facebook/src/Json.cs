// Stand-in for the Facebook C# SDK (not served by NuGet): the dynamic JSON values Graph answers
// are read through (object members by name, TryGetValue, arrays as lists).
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Facebook
{
    /// <summary>A JSON object: its members read as dynamic properties (a missing one reads null).</summary>
    public class JsonObject : DynamicObject
    {
        private readonly Dictionary<string, object> members = new Dictionary<string, object>();

        public object this[string key]
        {
            get { return members[key]; }
            set { members[key] = value; }
        }

        public bool TryGetValue(string key, out object value)
        {
            return members.TryGetValue(key, out value);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            members.TryGetValue(binder.Name, out result);
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return members.Keys;
        }

        /// <summary>Parses a JSON text into JsonObject, JsonArray and plain values.</summary>
        internal static object Parse(string json)
        {
            return Convert(new JavaScriptSerializer().DeserializeObject(json));
        }

        private static object Convert(object value)
        {
            var dictionary = value as IDictionary<string, object>;
            if (dictionary != null)
            {
                var jsonObject = new JsonObject();
                foreach (var member in dictionary)
                {
                    jsonObject[member.Key] = Convert(member.Value);
                }

                return jsonObject;
            }

            if (value is IEnumerable && !(value is string))
            {
                var array = new JsonArray();
                array.AddRange(((IEnumerable)value).Cast<object>().Select(Convert));
                return array;
            }

            return value;
        }
    }

    public class JsonArray : List<object>
    {
    }
}
