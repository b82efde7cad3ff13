/*
 * Contract exposing the date and time of a tracked event.
 */
using System;

namespace Solvanex.Analytics.Interfaces
{
    public interface ITrackingContext
    {
        DateTime EventDateTime { get; }
    }
}
