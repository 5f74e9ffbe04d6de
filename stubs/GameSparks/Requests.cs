// Stand-in for the GameSparks client's requests (a game's server, not rebuilt): the setters the
// game calls; Send answers at once (the callback runs synchronously) from the in-memory server in
// GSStandIn.cs.
using System;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
    internal static class Reply
    {
        internal static void Answer<T>(Action<T> callback, T response)
        {
            if (callback != null)
            {
                callback(response);
            }
        }
    }

    public class DeviceAuthenticationRequest
    {
        public void Send(Action<AuthenticationResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.DeviceAuthentication());
        }
    }

    public class FacebookConnectRequest
    {
        public string AccessToken { get; private set; }

        public FacebookConnectRequest SetAccessToken(string accessToken)
        {
            AccessToken = accessToken;
            return this;
        }

        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value)
        {
            return this;
        }

        public FacebookConnectRequest SetSwitchIfPossible(bool value)
        {
            return this;
        }

        public void Send(Action<AuthenticationResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.FacebookConnect(AccessToken));
        }
    }

    public class EndSessionRequest
    {
        public void Send(Action<EndSessionResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.EndSession());
        }
    }

    public class LogEventRequest
    {
        private readonly GSData _data = new GSData();

        public LogEventRequest SetEventKey(string eventKey)
        {
            _data.BaseData["eventKey"] = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, string value)
        {
            _data.BaseData[name] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, long value)
        {
            _data.BaseData[name] = value;
            return this;
        }

        public void Send(Action<LogEventResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.LogEvent(_data));
        }
    }

    public class GooglePlayBuyGoodsRequest
    {
        /// <summary>
        /// The signature, the signed data and the iOS receipt settings are all ignored here: Send
        /// always answers with a verification error.
        /// </summary>
        public GooglePlayBuyGoodsRequest SetSignature(string signature)
        {
            return this;
        }

        public GooglePlayBuyGoodsRequest SetSignedData(string signedData)
        {
            return this;
        }

        public void Send(Action<BuyVirtualGoodResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.BuyGoods("GooglePlayBuyGoodsRequest"));
        }
    }

    public class IOSBuyGoodsRequest
    {
        public IOSBuyGoodsRequest SetReceipt(string receipt)
        {
            return this;
        }

        public IOSBuyGoodsRequest SetSandbox(bool sandbox)
        {
            return this;
        }

        public IOSBuyGoodsRequest SetUniqueTransactionByPlayer(bool unique)
        {
            return this;
        }

        public void Send(Action<BuyVirtualGoodResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.BuyGoods("IOSBuyGoodsRequest"));
        }
    }
}
