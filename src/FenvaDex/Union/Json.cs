/*
 * JSON text to and from objects, through Newtonsoft.Json. A JSON object comes back as a
 * Dictionary<string, object>.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenvaDex.Union
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static object Deserialize(string json)
        {
            var obj = JsonConvert.DeserializeObject(json);
            var jObject = obj as JObject;
            return jObject != null ? jObject.ToObject<Dictionary<string, object>>() : obj;
        }
    }
}
