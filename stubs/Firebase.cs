// Stand-in for Firebase Analytics (Firebase.Analytics): each call prints the line it would send.
using System;
using System.Linq;

namespace Firebase.Analytics
{
    /// <summary>
    /// Events are printed at once, with no checks on names or parameters; the real SDK queues them
    /// for a later upload and drops events that break its naming limits.
    /// </summary>
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;
        public Parameter(string name, string value) { this.name = name; this.value = value; }
        public Parameter(string name, long value) { this.name = name; this.value = value; }
        public Parameter(string name, double value) { this.name = name; this.value = value; }
        public override string ToString() => name + "=" + value;
    }

    public static class FirebaseAnalytics
    {
        public const string EventPostScore = "post_score";
        public const string EventSelectContent = "select_content";
        public const string EventShare = "share";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string ParameterCharacter = "character";
        public const string ParameterContentType = "content_type";
        public const string ParameterItemId = "item_id";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";
        public const string ParameterValue = "value";

        public static void SetCurrentScreen(string screenName, string screenClass) =>
            Console.WriteLine("[analytics] screen " + screenName + " (" + screenClass + ")");

        public static void LogEvent(string name) => Console.WriteLine("[analytics] " + name);

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Console.WriteLine("[analytics] " + name + " " + string.Join(" ", parameters.Select(p => p.ToString())));
    }
}
