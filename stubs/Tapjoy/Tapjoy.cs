// Stand-in for the Tapjoy Unity SDK (TapjoyUnity.Tapjoy): nothing leaves the machine; Connect
// succeeds at once and tracked events are recorded in Tapjoy.TrackedEvents.
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        // Stand-in only: one record per TrackEvent call.
        public sealed class TrackedEvent
        {
            public string Category;
            public string Name;
            public string Parameter1;
            public string Parameter2;
            public long Value;
        }

        public static readonly List<TrackedEvent> TrackedEvents = new List<TrackedEvent>();

        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            IsConnected = true;
        }

        public static void SetUserID(string userId)
        {
        }

        public static void TrackEvent(string category, string name, long value)
        {
            TrackEvent(category, name, null, null, value);
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
        {
            TrackedEvents.Add(new TrackedEvent { Category = category, Name = name, Parameter1 = parameter1, Parameter2 = parameter2, Value = value });
        }
    }
}
