// Stand-in for JsonFx.Json (not served on NuGet): JsonWriter / JsonReader as the game calls them,
// handing on to Newtonsoft.Json. Public fields and properties are written (enums by name) and read
// back; untyped reads give Dictionary<string, object> for objects, typed arrays for arrays of one
// kind (string[], int[], Dictionary<string, object>[], ...) and object[] otherwise, numbers as int
// when they fit (long otherwise) or double.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    internal static class JsonFxSettings
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            DateParseHandling = DateParseHandling.None,
            Formatting = Formatting.None,
        };
    }

    public class JsonWriter
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
        }
    }

    public class JsonReader
    {
        public static object Deserialize(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            using (var reader = new JsonTextReader(new System.IO.StringReader(value)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return ToObject(JToken.ReadFrom(reader));
            }
        }

        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }

            if (typeof(T) == typeof(object))
            {
                return (T)Deserialize(value);
            }

            return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
        }

        private static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dic = new Dictionary<string, object>();
                    foreach (var pair in (JObject)token)
                    {
                        dic[pair.Key] = ToObject(pair.Value);
                    }
                    return dic;

                case JTokenType.Array:
                    return ToArray((JArray)token);

                case JTokenType.Integer:
                    var big = ((JValue)token).Value;
                    if (big is System.Numerics.BigInteger)
                    {
                        return (double)(System.Numerics.BigInteger)big;
                    }
                    long number = Convert.ToInt64(big);
                    if (number >= int.MinValue && number <= int.MaxValue)
                    {
                        return (int)number;
                    }
                    return number;

                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value);

                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;

                default:
                    return ((JValue)token).Value;
            }
        }

        // An array whose items are all of one type becomes an array of that type; ints and longs
        // together become long[]; anything else (mixed, nulls, empty) becomes object[].
        private static Array ToArray(JArray array)
        {
            var items = new object[array.Count];
            Type itemType = null;
            bool mixed = array.Count == 0;

            for (int i = 0; i < array.Count; i++)
            {
                items[i] = ToObject(array[i]);
                Type type = items[i] == null ? null : items[i].GetType();

                if (type == null)
                {
                    mixed = true;
                }
                else if (itemType == null)
                {
                    itemType = type;
                }
                else if (itemType != type)
                {
                    if ((itemType == typeof(int) || itemType == typeof(long)) && (type == typeof(int) || type == typeof(long)))
                    {
                        itemType = typeof(long);
                    }
                    else
                    {
                        mixed = true;
                    }
                }
            }

            if (mixed || itemType == null || itemType == typeof(object))
            {
                return items;
            }

            Array typed = Array.CreateInstance(itemType, items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                typed.SetValue(itemType == typeof(long) ? Convert.ToInt64(items[i]) : items[i], i);
            }
            return typed;
        }
    }
}
