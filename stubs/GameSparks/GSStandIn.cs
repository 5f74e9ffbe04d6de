// Stand-in for the GameSparks server (a game's server, not rebuilt): in-memory players, saved data,
// level scores, friend lists, hearts sent between players and coupons; it answers the LogEvent keys
// the game sends with the ScriptData fields NetController reads. Purchases are never paid. The host
// or a test fills Coupons and may set DeviceId, GS.Available and GS.Authenticated; Reset clears all.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    public static class GSStandIn
    {
        public class Player
        {
            public string Id;
            public string FacebookId;
            public string DeviceId;
            /// <summary>The last SAVE_DATA, null before any.</summary>
            public string SaveData;
            public long Coin;
            /// <summary>Best score per level (index level - 1).</summary>
            public List<int> LevelScores = new List<int>();
            /// <summary>Facebook IDs of the player's friends.</summary>
            public List<string> Friends = new List<string>();
        }

        /// <summary>A heart one Facebook ID sent to another, waiting until HEART_USE.</summary>
        public class Heart
        {
            public string Id;
            public string From;
            public string To;
        }

        public class Coupon
        {
            /// <summary>Passed on as couponResult.reward (the game sends it with Coupon_Apply).</summary>
            public string Reward;
            /// <summary>Passed on as couponResult.type (the game reports it to analytics).</summary>
            public string Type;
            /// <summary>UTC time after which the coupon answers expired; null: never.</summary>
            public DateTime? ExpiresUtc;
            /// <summary>Player IDs that applied it; they get "already used".</summary>
            public HashSet<string> UsedBy = new HashSet<string>();
        }

        public const int CouponApplied = 0;
        public const int CouponUsed = 1;
        public const int CouponExpired = 2;
        public const int CouponInvalid = 3;

        /// <summary>Coupon table by code (any case; the game lowercases codes).</summary>
        public static readonly Dictionary<string, Coupon> Coupons = new Dictionary<string, Coupon>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Players by player ID ("guest-" + device ID, "fb-" + Facebook ID).</summary>
        public static readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();

        public static readonly List<Heart> Hearts = new List<Heart>();

        /// <summary>Every LogEvent sent, as its data ("eventKey" and the attributes).</summary>
        public static readonly List<GSData> Events = new List<GSData>();

        /// <summary>The device ID DeviceAuthenticationRequest signs in with.</summary>
        public static string DeviceId = "device";

        /// <summary>The signed-in player, null when not authenticated.</summary>
        public static Player CurrentPlayer { get; internal set; }

        private static int _nextObjectId = 1;

        public static void Reset()
        {
            Coupons.Clear();
            Players.Clear();
            Hearts.Clear();
            Events.Clear();
            DeviceId = "device";
            CurrentPlayer = null;
            _nextObjectId = 1;
            GS.ResetState();
        }

        internal static Player DevicePlayer(out bool newPlayer)
        {
            // GameSparks gives each player a server-made hexadecimal ID; here the ID comes from
            // the device ID, so the same DeviceId keeps reaching the same player until Reset.
            string id = "guest-" + DeviceId;
            Player player;
            newPlayer = !Players.TryGetValue(id, out player);
            if (newPlayer)
            {
                player = new Player { Id = id, DeviceId = DeviceId };
                Players.Add(id, player);
            }
            return player;
        }

        internal static AuthenticationResponse DeviceAuthentication()
        {
            var response = new AuthenticationResponse();
            if (!GS.Available)
            {
                response.Errors = Error("error", "timeout");
                return response;
            }

            bool newPlayer;
            CurrentPlayer = DevicePlayer(out newPlayer);
            response.UserId = CurrentPlayer.Id;
            response.NewPlayer = newPlayer;
            return response;
        }

        // The player of a Facebook ID is new the first time that ID connects; later connects
        // switch to it.
        internal static AuthenticationResponse FacebookConnect(string accessToken)
        {
            var response = new AuthenticationResponse();
            if (!GS.Available)
            {
                response.Errors = Error("error", "timeout");
                return response;
            }

            string facebookId = FacebookStandIn.UserIdFromToken(accessToken);
            if (string.IsNullOrEmpty(facebookId))
            {
                response.Errors = Error("accessToken", "NOTAUTHENTICATED");
                return response;
            }

            Player player = FindByFacebookId(facebookId);
            response.NewPlayer = player == null;
            if (player == null)
            {
                player = new Player { Id = "fb-" + facebookId, FacebookId = facebookId };
                Players[player.Id] = player;
            }

            CurrentPlayer = player;
            response.UserId = player.Id;
            return response;
        }

        internal static EndSessionResponse EndSession()
        {
            var response = new EndSessionResponse();
            if (!GS.Available)
            {
                response.Errors = Error("error", "timeout");
                return response;
            }

            CurrentPlayer = null;
            return response;
        }

        internal static BuyVirtualGoodResponse BuyGoods(string request)
        {
            var response = new BuyVirtualGoodResponse();
            // Every purchase fails verification, whatever was sent; GameSparks would check the
            // receipt or signature with the store and award the goods.
            response.Errors = Error("verificationError", "unpaid: no store behind the stand-in (" + request + ")");
            return response;
        }

        internal static LogEventResponse LogEvent(GSData data)
        {
            Events.Add(data);

            var response = new LogEventResponse();
            if (!GS.Available)
            {
                response.Errors = Error("error", "timeout");
                return response;
            }
            if (CurrentPlayer == null)
            {
                response.Errors = Error("authentication", "NOTAUTHORIZED");
                return response;
            }

            Player player = CurrentPlayer;
            GSData script = response.ScriptData;
            string key = data.GetString("eventKey");

            switch (key)
            {
                case "SAVE_DATA":
                    player.SaveData = data.GetString("DATA");
                    break;

                case "LOAD_DATA":
                    {
                        Player target;
                        if (!Players.TryGetValue(data.GetString("ID") ?? string.Empty, out target))
                        {
                            response.Errors = Error("ID", "NOT_FOUND");
                            break;
                        }
                        var loadData = new GSData();
                        if (target.SaveData != null)
                        {
                            loadData.BaseData["data"] = target.SaveData;
                        }
                        script.BaseData["loadData"] = loadData;
                    }
                    break;

                case "REGIST_LEVEL_INFO":
                    player.LevelScores = ReadList<int>(data.GetString("DATA"), "level");
                    player.Friends = ReadList<string>(data.GetString("FFID"), "friend");
                    if (player.FacebookId == null)
                    {
                        player.FacebookId = data.GetString("FBID");
                    }
                    break;

                case "UPDATE_FRIEND_LIST":
                    player.Friends = ReadList<string>(data.GetString("FFID"), "friend");
                    break;

                case "FRIEND_SCORE":
                    {
                        Player owner = FindByFacebookId(data.GetString("FBID")) ?? player;
                        var list = new List<GSData>();
                        foreach (string friendId in owner.Friends)
                        {
                            Player friend = FindByFacebookId(friendId);
                            if (friend != null)
                            {
                                var entry = new GSData();
                                entry.BaseData["fbId"] = friendId;
                                entry.BaseData["level"] = new List<int>(friend.LevelScores);
                                list.Add(entry);
                            }
                        }
                        script.BaseData["friendsList"] = list;
                    }
                    break;

                case "HEART_SEND":
                    foreach (string friendId in ReadList<string>(data.GetString("FFID"), "friend"))
                    {
                        Hearts.Add(new Heart { Id = NewObjectId(), From = data.GetString("FBID"), To = friendId });
                    }
                    break;

                case "HEART_RECEIVE":
                    {
                        string to = data.GetString("FBID");
                        var list = new List<GSData>();
                        foreach (Heart heart in Hearts)
                        {
                            if (heart.To == to)
                            {
                                var id = new GSData();
                                id.BaseData["$oid"] = heart.Id;
                                var entry = new GSData();
                                entry.BaseData["_id"] = id;
                                entry.BaseData["from"] = heart.From;
                                list.Add(entry);
                            }
                        }
                        script.BaseData["heartList"] = list;
                    }
                    break;

                case "HEART_USE":
                    {
                        var ids = new HashSet<string>(ReadList<string>(data.GetString("HEARTIDS"), "heart"));
                        Hearts.RemoveAll(heart => ids.Contains(heart.Id));
                    }
                    break;

                case "CHECK_COUPON":
                    script.BaseData["couponResult"] = CheckCoupon(player, data.GetString("COUPON_CODE"));
                    break;

                case "UPDATE_COIN":
                    player.Coin = data.GetLong("COIN") ?? 0;
                    break;

                case "LEVEL_CLEAR":
                    {
                        int level = data.GetInt("LEVEL") ?? 0;
                        int score = data.GetInt("SCORE") ?? 0;
                        if (level > 0)
                        {
                            while (player.LevelScores.Count < level)
                            {
                                player.LevelScores.Add(0);
                            }
                            if (player.LevelScores[level - 1] < score)
                            {
                                player.LevelScores[level - 1] = score;
                            }
                        }
                    }
                    break;

                default:
                    response.Errors = Error("eventKey", "INVALID");
                    break;
            }

            return response;
        }

        private static GSData CheckCoupon(Player player, string code)
        {
            var result = new GSData();
            Coupon coupon;
            if (string.IsNullOrEmpty(code) || !Coupons.TryGetValue(code, out coupon) || coupon == null)
            {
                result.BaseData["result"] = CouponInvalid;
                return result;
            }

            result.BaseData["reward"] = coupon.Reward;
            result.BaseData["type"] = coupon.Type;

            if (coupon.UsedBy.Contains(player.Id))
            {
                result.BaseData["result"] = CouponUsed;
            }
            else if (coupon.ExpiresUtc.HasValue && coupon.ExpiresUtc.Value < DateTime.UtcNow)
            {
                result.BaseData["result"] = CouponExpired;
            }
            else
            {
                coupon.UsedBy.Add(player.Id);
                result.BaseData["result"] = CouponApplied;
            }
            return result;
        }

        private static Player FindByFacebookId(string facebookId)
        {
            if (string.IsNullOrEmpty(facebookId))
            {
                return null;
            }
            foreach (Player player in Players.Values)
            {
                if (player.FacebookId == facebookId)
                {
                    return player;
                }
            }
            return null;
        }

        // Reads the list under name from a JSON text such as {"friend":["a","b"]}.
        private static List<T> ReadList<T>(string json, string name)
        {
            if (string.IsNullOrEmpty(json))
            {
                return new List<T>();
            }
            JToken list = JObject.Parse(json)[name];
            return list == null || list.Type != JTokenType.Array ? new List<T>() : list.ToObject<List<T>>();
        }

        private static string NewObjectId()
        {
            // A counter printed as 24 hexadecimal digits, so the first heart gets
            // 000000000000000000000001: the form of the object IDs GameSparks hands back, but only
            // a count that starts over at Reset.
            return (_nextObjectId++).ToString("x24");
        }

        private static GSData Error(string name, string value)
        {
            var errors = new GSData();
            errors.BaseData[name] = value;
            return errors;
        }
    }
}
