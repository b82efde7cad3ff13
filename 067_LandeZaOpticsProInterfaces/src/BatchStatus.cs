/*
 * Enumerates the processing states a batch entry can report, from unprocessable through waiting.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public enum BatchStatus
    {
        CannotProcess,
        ReadyToProcess,
        Processing,
        ProcessDone,
        ProcessError,
        ProcessSkipped,
        ProcessOutOfDate,
        ProcessWaiting
    }
}
