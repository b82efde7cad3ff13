using System;
using Solvanex.Analytics.Attributes;

namespace Solvanex.Analytics
{
    /// <summary>
    /// Names the event that every call of the marked member sends to the analytics service, as
    /// <see cref="TrackEventAttribute"/> does; used on members declared by module interfaces.
    /// </summary>
    [Serializable]
    public class AnalyticsEventAttribute : TrackEventAttribute
    {
        public AnalyticsEventAttribute(string eventName)
            : base(eventName)
        {
        }
    }
}
