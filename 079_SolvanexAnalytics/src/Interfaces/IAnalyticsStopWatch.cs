/*
 * Timing handle: disposing ends it, and Cancel is called before disposal.
 */
using System;

namespace Solvanex.Analytics.Interfaces
{
    public interface IAnalyticsStopWatch : IDisposable
    {
        void Cancel();
    }
}
