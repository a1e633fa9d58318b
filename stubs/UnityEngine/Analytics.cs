// Stand-in for UnityEngine.Analytics (Unity is not on this machine): events are recorded in
// Analytics.Events and printed to standard output as "Analytics: <name> <data as JSON>".
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>Stand-in only: one recorded event.</summary>
    public sealed class RecordedEvent
    {
        public string Name;
        public IDictionary<string, object> Data;
    }

    public static class Analytics
    {
        /// <summary>Stand-in only: every event sent, in order.</summary>
        public static readonly List<RecordedEvent> Events = new List<RecordedEvent>();

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            lock (Events) Events.Add(new RecordedEvent { Name = customEventName, Data = data });
            Console.WriteLine("Analytics: " + customEventName + " " + JsonSerializer.Serialize(data, new JsonSerializerOptions
            {
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            }));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) =>
            CustomEvent("transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });
    }
}
