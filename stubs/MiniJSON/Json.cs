// Stand-in for MiniJSON (outside code that NuGet doesn't serve): objects as
// Dictionary<string, object>, arrays as List<object>, numbers as long or double, strings, bools and
// null. The parsing and writing are System.Text.Json's.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var document = JsonDocument.Parse(json)) return Read(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dictionary[p.Name] = Read(p.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(Read(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Serialize(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream)) Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void Write(Utf8JsonWriter w, object value)
        {
            // An IConvertible value that is not a number, such as a DateTime, makes
            // Convert.ToInt64 throw further down; MiniJSON writes its ToString() as a quoted
            // string instead.
            if (value == null) w.WriteNullValue();
            else if (value is string s) w.WriteStringValue(s);
            else if (value is bool b) w.WriteBooleanValue(b);
            else if (value is IDictionary dictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IEnumerable list)
            {
                // Any IEnumerable becomes an array here; MiniJSON treats only an IList as an array
                // and writes any other sequence, such as a HashSet, as its ToString() in quotes.
                w.WriteStartArray();
                foreach (var item in list) Write(w, item);
                w.WriteEndArray();
            }
            else if (value is float || value is double || value is decimal) w.WriteNumberValue(System.Convert.ToDouble(value));
            else if (value is System.IConvertible && !(value is char) && !(value is System.Enum)) w.WriteNumberValue(System.Convert.ToInt64(value));
            else w.WriteStringValue(value.ToString());
        }
    }
}
