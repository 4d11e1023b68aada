// Stand-in for MiniJSON (a small JSON reader and writer). Reading hands on to Newtonsoft.Json and
// gives Dictionary<string, object>, List<object>, long, double, bool, string or null; writing handles
// dictionaries, lists and arrays, strings, numbers, bools, null, and enums by name.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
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

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array: return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                    var value = ((JValue)token).Value;
                    return value is long || value is int ? Convert.ToInt64(value) : Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case JTokenType.Float: return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                default: return token.ToString();
            }
        }

        public static string Serialize(object obj)
        {
            var builder = new StringBuilder();
            Write(builder, obj);
            return builder.ToString();
        }

        private static void Write(StringBuilder builder, object value)
        {
            if (value == null)
                builder.Append("null");
            else if (value is string || value is char || value is Enum)
                WriteString(builder, value.ToString());
            else if (value is bool b)
                builder.Append(b ? "true" : "false");
            else if (value is float f)
                builder.Append(f.ToString("R", CultureInfo.InvariantCulture));
            else if (value is double d)
                builder.Append(d.ToString("R", CultureInfo.InvariantCulture));
            else if (value is decimal || value is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.UInt64)
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is IDictionary dictionary)
            {
                builder.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dictionary)
                {
                    builder.Append(first ? "" : ",");
                    first = false;
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    Write(builder, entry.Value);
                }
                builder.Append('}');
            }
            else if (value is IEnumerable items)
            {
                builder.Append('[');
                bool first = true;
                foreach (var item in items)
                {
                    builder.Append(first ? "" : ",");
                    first = false;
                    Write(builder, item);
                }
                builder.Append(']');
            }
            else
                WriteString(builder, value.ToString());
        }

        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ') builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else builder.Append(c);
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
