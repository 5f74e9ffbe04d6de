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
        public bool DoNotLinkToCurrentPlayer { get; private set; }
        public bool SwitchIfPossible { get; private set; }

        public FacebookConnectRequest SetAccessToken(string accessToken)
        {
            AccessToken = accessToken;
            return this;
        }

        public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value)
        {
            DoNotLinkToCurrentPlayer = value;
            return this;
        }

        public FacebookConnectRequest SetSwitchIfPossible(bool value)
        {
            SwitchIfPossible = value;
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

        /// <summary>The request as sent: "eventKey" and the attributes.</summary>
        public GSData Data
        {
            get { return _data; }
        }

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

        public LogEventRequest SetEventAttribute(string name, GSData value)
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
        public string Signature { get; private set; }
        public string SignedData { get; private set; }

        public GooglePlayBuyGoodsRequest SetSignature(string signature)
        {
            Signature = signature;
            return this;
        }

        public GooglePlayBuyGoodsRequest SetSignedData(string signedData)
        {
            SignedData = signedData;
            return this;
        }

        public void Send(Action<BuyVirtualGoodResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.BuyGoods("GooglePlayBuyGoodsRequest"));
        }
    }

    public class IOSBuyGoodsRequest
    {
        public string Receipt { get; private set; }
        public bool Sandbox { get; private set; }
        public bool UniqueTransactionByPlayer { get; private set; }

        public IOSBuyGoodsRequest SetReceipt(string receipt)
        {
            Receipt = receipt;
            return this;
        }

        public IOSBuyGoodsRequest SetSandbox(bool sandbox)
        {
            Sandbox = sandbox;
            return this;
        }

        public IOSBuyGoodsRequest SetUniqueTransactionByPlayer(bool unique)
        {
            UniqueTransactionByPlayer = unique;
            return this;
        }

        public void Send(Action<BuyVirtualGoodResponse> callback)
        {
            Reply.Answer(callback, GSStandIn.BuyGoods("IOSBuyGoodsRequest"));
        }
    }
}
