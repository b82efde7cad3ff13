namespace PelveNex.Logger
{
    /// <summary>
    /// Severity of a log entry, from Trace to Fatal; NLogLogger maps each value to NLog's level.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
