// Stand-in for the GameSparks client's responses (a game's server, not rebuilt): plain data that
// the in-memory server in GSStandIn.cs fills.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        /// <summary>Null when the request succeeded.</summary>
        public GSData Errors { get; internal set; }

        public bool HasErrors
        {
            get { return Errors != null; }
        }

        /// <summary>What the server's script answered (an empty GSData when nothing).</summary>
        public GSData ScriptData { get; internal set; }

        internal GSTypedResponse()
        {
            ScriptData = new GSData();
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public string UserId { get; internal set; }
        public bool? NewPlayer { get; internal set; }
    }

    public class LogEventResponse : GSTypedResponse
    {
    }

    public class EndSessionResponse : GSTypedResponse
    {
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
    }
}
