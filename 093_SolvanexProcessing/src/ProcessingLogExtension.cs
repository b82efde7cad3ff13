/*
 * Provides an extension method on Log that returns one shared logger named "Processing", created
 * once by the static field initializer.
 */
namespace Solvanex.Processing
{
    using PelveNex.Logger.Extension;

    public static class ProcessingLogExtension
    {
        public static PelveNex.Logger.ILogger Processing(this Log log)
        {
            return ProcessingLogger;
        }

	    private static readonly PelveNex.Logger.ILogger ProcessingLogger = PelveNex.Logger.LoggerManager.Instance.GetLogger("Processing");
    }
}
