// Stand-in for the SimpleJson library (not served by NuGet): JsonArray and JsonObject that write
// themselves as JSON with ToString(), and a parse call that hands on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJson
{
    public class JsonArray : List<object>
    {
        public override string ToString() => JsonSerializer.Serialize<object>(this);
    }

    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() => JsonSerializer.Serialize<object>(this);
    }

    public static class SimpleJson
    {
        /// <summary>Objects become JsonObject, arrays JsonArray, whole numbers long, other numbers double.</summary>
        public static object DeserializeObject(string json)
        {
            using (var document = JsonDocument.Parse(json))
                return Convert(document.RootElement);
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (var p in e.EnumerateObject())
                        obj.Add(p.Name, Convert(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    var array = new JsonArray();
                    array.AddRange(e.EnumerateArray().Select(Convert));
                    return array;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
