/*
 * Two priority levels, where High has the larger value: 200 against 100.
 */
namespace Solvanex.Viewer.Interfaces.Processing
{
    public enum ProcessingPriority
    {
        Normal = 100,
        High = 200,
    }
}
