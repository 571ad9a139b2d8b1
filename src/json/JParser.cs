/*
 * decode parses the text into a JToken tree, and FromToken walks it recursively down to plain leaf
 * values, while encode hands the value straight to Json.NET's serializer.
 */
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace json
{
    /// <summary>
    /// Codifica e decodifica JSON: gli oggetti diventano Hashtable, gli array ArrayList.
    /// </summary>
    public static class JParser
    {
        public static string encode(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static object decode(string text)
        {
            // Without this, strings that look like dates would come back as DateTime instead of
            // string.
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return FromToken(JsonConvert.DeserializeObject<JToken>(text, settings));
        }

        private static object FromToken(JToken token)
        {
            if (token is JObject)
            {
                Hashtable result = new Hashtable();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    result[property.Name] = FromToken(property.Value);
                }
                return result;
            }

            if (token is JArray)
            {
                ArrayList result = new ArrayList();
                foreach (JToken item in (JArray)token)
                {
                    result.Add(FromToken(item));
                }
                return result;
            }

            // A C# null token gives null, as does a JSON null, whose JValue holds null.
            object value = token == null ? null : ((JValue)token).Value;
            // Whole numbers that fit an int are narrowed: 5 becomes int 5, while 3000000000 stays
            // long; decimals stay double.
            if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
            {
                return (int)(long)value;
            }
            return value;
        }
    }
}
