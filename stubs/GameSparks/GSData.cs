// Stand-in for the GameSparks client's GameSparks.Core data types (GS, GSData): a game's server is
// not rebuilt; GSData is a plain dictionary and GS reports the session of the in-memory server in
// GSStandIn.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameSparks.Core
{
    public static class GS
    {
        private static bool _available = true;

        /// <summary>Raised when Available is set (the stand-in connects at once).</summary>
        public static Action<bool> GameSparksAvailable;

        /// <summary>Whether the server answers; false makes every request answer "timeout".
        /// Settable by the host or a test; setting it raises GameSparksAvailable.</summary>
        public static bool Available
        {
            get { return _available; }
            set
            {
                // Each set raises GameSparksAvailable, even with an unchanged value; in
                // GameSparks, Available is only read, and the event follows the real connection.
                _available = value;
                if (GameSparksAvailable != null)
                {
                    GameSparksAvailable(value);
                }
            }
        }

        /// <summary>A player is signed in. Settable by the host or a test: false drops the
        /// session, true signs in the device's guest player when none is signed in.</summary>
        public static bool Authenticated
        {
            get { return GSStandIn.CurrentPlayer != null; }
            set
            {
                if (!value)
                {
                    GSStandIn.CurrentPlayer = null;
                }
                else if (GSStandIn.CurrentPlayer == null)
                {
                    bool newPlayer;
                    GSStandIn.CurrentPlayer = GSStandIn.DevicePlayer(out newPlayer);
                }
            }
        }

        internal static void ResetState()
        {
            _available = true;
            GameSparksAvailable = null;
        }
    }

    public class GSData
    {
        private readonly IDictionary<string, object> _data;

        public GSData() : this(null)
        {
        }

        public GSData(IDictionary<string, object> data)
        {
            _data = data ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> BaseData
        {
            get { return _data; }
        }

        public string JSON
        {
            get { return JsonConvert.SerializeObject(Plain(this)); }
        }

        public string GetString(string name)
        {
            return Get(name) as string;
        }

        public int? GetInt(string name)
        {
            object value = Get(name);
            return IsNumber(value) ? (int?)Convert.ToInt32(value) : null;
        }

        public long? GetLong(string name)
        {
            object value = Get(name);
            return IsNumber(value) ? (long?)Convert.ToInt64(value) : null;
        }

        public GSData GetGSData(string name)
        {
            return ToGSData(Get(name));
        }

        public List<GSData> GetGSDataList(string name)
        {
            var list = Get(name) as IEnumerable;
            if (list == null || list is string)
            {
                return null;
            }

            var result = new List<GSData>();
            foreach (object item in list)
            {
                result.Add(ToGSData(item));
            }
            return result;
        }

        public List<int> GetIntList(string name)
        {
            var list = Get(name) as IEnumerable;
            if (list == null || list is string)
            {
                return null;
            }

            var result = new List<int>();
            foreach (object item in list)
            {
                result.Add(Convert.ToInt32(item));
            }
            return result;
        }

        public override string ToString()
        {
            return JSON;
        }

        private object Get(string name)
        {
            object value;
            _data.TryGetValue(name, out value);
            return value;
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is double || value is float || value is short || value is decimal;
        }

        private static GSData ToGSData(object value)
        {
            if (value is GSData)
            {
                return (GSData)value;
            }
            var dic = value as IDictionary<string, object>;
            return dic == null ? null : new GSData(dic);
        }

        private static object Plain(object value)
        {
            if (value is GSData)
            {
                value = ((GSData)value).BaseData;
            }

            var dic = value as IDictionary<string, object>;
            if (dic != null)
            {
                var plain = new Dictionary<string, object>();
                foreach (var pair in dic)
                {
                    plain[pair.Key] = Plain(pair.Value);
                }
                return plain;
            }

            if (value is IEnumerable && !(value is string))
            {
                var plain = new List<object>();
                foreach (object item in (IEnumerable)value)
                {
                    plain.Add(Plain(item));
                }
                return plain;
            }

            return value;
        }
    }
}
