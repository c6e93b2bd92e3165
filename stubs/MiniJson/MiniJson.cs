// Stand-in for the MiniJson helper bundled with an SDK (no SDK here): real JSON reading and writing, handed on to
// Newtonsoft.Json. Decoded values are Dictionary<string, object>, List<object>, string, long (integers), double, bool or
// null, as MiniJson gives them.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJson
{
    /// <summary>The decoded value; null when json is null or not valid JSON.</summary>
    public static object JsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                var token = JToken.ReadFrom(reader);
                // Anything after the first value makes the text invalid.
                if (reader.Read())
                {
                    return null;
                }
                return ToPlain(token);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>JSON text of obj: dictionaries as objects, lists and arrays as arrays, other objects by their public members.</summary>
    public static string Serialize(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    private static object ToPlain(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                var dict = new Dictionary<string, object>();
                foreach (var property in ((JObject)token).Properties())
                {
                    dict[property.Name] = ToPlain(property.Value);
                }
                return dict;
            case JTokenType.Array:
                var list = new List<object>();
                foreach (var item in (JArray)token)
                {
                    list.Add(ToPlain(item));
                }
                return list;
            case JTokenType.Integer:
                var value = ((JValue)token).Value;
                // Integers beyond long come as BigInteger; they are given as double.
                return value is long ? value : (object)(double)token;
            case JTokenType.Float:
                return (double)token;
            case JTokenType.Boolean:
                return (bool)token;
            case JTokenType.Null:
                return null;
            default:
                return (string)token;
        }
    }
}
