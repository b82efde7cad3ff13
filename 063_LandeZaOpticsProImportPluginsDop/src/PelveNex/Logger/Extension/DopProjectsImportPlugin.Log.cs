/*
 * Gives the Log helper an extension that returns one logger for this plug-in's category, created
 * once when the class initializes.
 */
namespace PelveNex.Logger.Extension
{
	internal static class DopPrjectsImportPluginLogExtension
	{
		private const string DopProjectsPluginCategory = "DopProjectsImportPlugin";
		static readonly ILogger DopProjectsImportPluginLogger = LoggerManager.Instance.GetLogger(DopProjectsPluginCategory);

		public static ILogger DopProjectsImportPlugin(this Log logHelper)
		{
			return DopProjectsImportPluginLogger;
		}
	}
}
