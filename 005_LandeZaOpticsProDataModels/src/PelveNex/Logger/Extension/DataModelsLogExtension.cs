/*
 * Exposes one shared logger named "DataModels" as an extension method on the Log helper.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    public static class DataModelsLogExtension
    {
        private static readonly ILogger DataModelsLogger = LoggerManager.Instance.GetLogger("DataModels");

        public static ILogger DataModels(this Log logHelper)
        {
            return DataModelsLogger;
        }
    }
}
