// Stand-in for the Stan's Assets Google Analytics client (SA.Analytics.Google): nothing is sent;
// StartTracking and every hit are recorded in Manager.Hits.
using System.Collections.Generic;

namespace SA.Analytics.Google
{
    /// <summary>One recorded hit: Kind is "screen", "event" or "transaction".</summary>
    public class Hit
    {
        public string Kind;
        public string Category;
        public string Action;
        public string Label;
        public float Value;
    }

    public static class Manager
    {
        private static readonly Client _client = new Client();

        public static readonly List<Hit> Hits = new List<Hit>();

        public static bool IsTracking { get; private set; }

        public static Client Client
        {
            get { return _client; }
        }

        public static void StartTracking()
        {
            IsTracking = true;
        }

        /// <summary>Stops tracking and clears the hits.</summary>
        public static void Reset()
        {
            IsTracking = false;
            Hits.Clear();
        }
    }

    public class Client
    {
        internal Client()
        {
        }

        public void SendScreenHit(string screenName)
        {
            Manager.Hits.Add(new Hit { Kind = "screen", Category = screenName });
        }

        public void SendEventHit(string category, string action, string label, int value, bool interactionHit)
        {
            Manager.Hits.Add(new Hit { Kind = "event", Category = category, Action = action, Label = label, Value = value });
        }

        public void SendTransactionHit(string id, string affiliation, string currency, float revenue, float tax, float shipping)
        {
            Manager.Hits.Add(new Hit { Kind = "transaction", Category = affiliation, Action = id, Label = currency, Value = revenue });
        }
    }
}
