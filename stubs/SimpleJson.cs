// Stand-in for the SimpleJson library's JsonObject and JsonArray with the getters the game calls;
// parsing hands on to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public string GetString(string key) { return TryGetValue(key, out var v) ? v as string ?? System.Convert.ToString(v, CultureInfo.InvariantCulture) : null; }
        public int GetInt(string key) { return System.Convert.ToInt32(this[key], CultureInfo.InvariantCulture); }
        public float GetFloat(string key) { return System.Convert.ToSingle(this[key], CultureInfo.InvariantCulture); }
        public JsonArray GetJsonArray(string key) { return this[key] as JsonArray; }
        public JsonObject GetJsonObject(string key) { return this[key] as JsonObject; }
    }

    public class JsonArray : List<object> { }

    public static class SimpleJson
    {
        public static T DeserializeObject<T>(string json) where T : class
        {
            using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement) as T;
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonObject();
                    foreach (var p in e.EnumerateObject()) o[p.Name] = Convert(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonArray();
                    foreach (var item in e.EnumerateArray()) a.Add(Convert(item));
                    return a;
                case JsonValueKind.String: return e.GetString();
                // Every number becomes a double here, where the SimpleJson library gives whole
                // numbers as long. GetInt and GetString still read 3.0 as 3 and "3".
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
