/*
 * Extension on Log that returns one static logger named "LightroomPlugin", created once when the
 * class is first used and shared by all callers.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Utils
{
	using PelveNex.Logger;
	using PelveNex.Logger.Extension;

	internal static class LogExtensions
	{
		#region Public Methods - Methods

		public static ILogger Lightroom(this Log log)
		{
			return Logger;
		}
		#endregion

		#region Private Non Constants Fields

		private static readonly ILogger Logger = LoggerManager.Instance.GetLogger("LightroomPlugin");

		#endregion
	}
}
