// Stand-in for MiniJSON (a small JSON reader and writer). Reading hands on to Newtonsoft.Json and
// gives Dictionary<string, object>, List<object>, long, double, bool, string or null; writing handles
// dictionaries, lists and arrays, strings, numbers, bools, null, and enums by name.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>The value of the JSON text; null when the text is null or not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using var reader = new JsonTextReader(new StringReader(json))
                    { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
                var token = JToken.ReadFrom(reader);
                return reader.Read() ? null : ToPlain(token);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// A whole number too large for a long comes back here as a double, while MiniJSON reads
        /// digits without a point with Int64.TryParse and so gives 0 for them.
        /// </summary>
        private static object ToPlain(JToken token) => token.Type switch
        {
            JTokenType.Object => ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value)),
            JTokenType.Array => token.Select(ToPlain).ToList(),
            JTokenType.Integer when ((JValue)token).Value is long || ((JValue)token).Value is int => Convert.ToInt64(((JValue)token).Value),
            JTokenType.Integer or JTokenType.Float => Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture),
            JTokenType.Boolean => (bool)token,
            JTokenType.Null or JTokenType.Undefined => null,
            _ => token.ToString()
        };

        public static string Serialize(object obj) => obj switch
        {
            null => "null",
            string or char or Enum => Quote(obj.ToString()),
            bool b => b ? "true" : "false",
            float f => f.ToString("R", CultureInfo.InvariantCulture),
            double d => d.ToString("R", CultureInfo.InvariantCulture),
            sbyte or byte or short or ushort or int or uint or long or ulong or decimal => Convert.ToString(obj, CultureInfo.InvariantCulture),
            IDictionary dictionary => "{" + string.Join(",", dictionary.Keys.Cast<object>()
                .Select(key => Quote(key.ToString()) + ":" + Serialize(dictionary[key]))) + "}",
            IEnumerable items => "[" + string.Join(",", items.Cast<object>().Select(Serialize)) + "]",
            _ => Quote(obj.ToString())
        };

        private static string Quote(string text) =>
            "\"" + string.Concat(text.Select(c => c switch
            {
                '"' => "\\\"", '\\' => "\\\\", '\b' => "\\b", '\f' => "\\f", '\n' => "\\n", '\r' => "\\r", '\t' => "\\t",
                _ when c < ' ' => "\\u" + ((int)c).ToString("x4"),
                _ => c.ToString()
            })) + "\"";
    }
}
