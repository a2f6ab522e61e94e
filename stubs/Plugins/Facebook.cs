/*
 * Stand-in for the Facebook SDK's bundled JSON helper (Facebook.MiniJSON), not the SDK: Json turns
 * text into plain objects (objects into Dictionary<string, object>, arrays into List<object>,
 * whole numbers into long, other numbers into double, strings, bools, null) and such objects back
 * into text. It uses System.Text.Json for the text itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// The value the text holds, or null when it is not JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (var document = JsonDocument.Parse(json))
                    return ToObject(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(ToSerializable(value));
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                        dictionary[property.Name] = ToObject(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                        return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static object ToSerializable(object value)
        {
            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var result = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in dictionary)
                    result[entry.Key.ToString()] = ToSerializable(entry.Value);
                return result;
            }
            if (value is string || value == null)
                return value;
            var list = value as IEnumerable;
            if (list != null)
            {
                var result = new List<object>();
                foreach (var item in list)
                    result.Add(ToSerializable(item));
                return result;
            }
            return value;
        }
    }
}

/*
 * Stand-in for the Facebook SDK's login types (Facebook.Unity), not the SDK: no Facebook app is
 * reachable here, so there is no access token until a login gives one.
 */
