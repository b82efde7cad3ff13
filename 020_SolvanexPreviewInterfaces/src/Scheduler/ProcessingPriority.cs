/*
 * Priority levels for scheduled work, given explicit values. Clean sits far below the others.
 */
namespace Solvanex.Preview.Interfaces.Scheduler
{
    public enum ProcessingPriority
    {
        Clean = -1000,
        Highest = 50,
        High = 100,
        Normal = 200
    }
}
