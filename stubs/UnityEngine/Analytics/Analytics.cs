// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is logged with its values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Always returns Ok; Unity can return other results, such as SizeLimitReached.
        /// </summary>
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
        {
            Debug.Log("Analytics " + name + (data == null ? "" : " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}"));
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receipt, string signature)
        {
            Debug.Log("Analytics transaction " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}
