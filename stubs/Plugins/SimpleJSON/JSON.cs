// Stand-in for the SimpleJSON plug-in: reading JSON text into nodes, with Newtonsoft.Json.

using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// Reads JSON text.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// The node tree of the text; null for null, empty or blank text. Numbers and booleans are
        /// kept as their text. Throws a JsonException for text that is not JSON.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;
                JToken token = JToken.ReadFrom(reader);
                if (reader.Read())
                {
                    throw new JsonReaderException("Text after the JSON value at position " + reader.LinePosition + ".");
                }
                return ToNode(token, null, null);
            }
        }

        /// <param name="parent">The object the token is a value of, if it is one.</param>
        private static JSONNode ToNode(JToken token, JSONClass parent, string key)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        obj[property.Name] = ToNode(property.Value, obj, property.Name);
                    }
                    return obj;
                case JTokenType.Array:
                    JSONArray array = new JSONArray();
                    foreach (JToken item in (JArray)token)
                    {
                        array.Add(ToNode(item, null, null));
                    }
                    return array;
                case JTokenType.Null:
                    return new JSONMissing(parent, key);
                case JTokenType.Boolean:
                    return new JSONData((bool)token ? "true" : "false");
                default:
                    return new JSONData(Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture));
            }
        }
    }
}
