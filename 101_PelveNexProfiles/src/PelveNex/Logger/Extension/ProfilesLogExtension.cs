/*
 * Gives a Log helper access to one shared logger for the "Profiles" category, created once when
 * the class is first used. The extension method ignores its argument.
 */
namespace PelveNex.Logger.Extension
{
    public static class ProfilesLogExtension
    {
        private static readonly string profilesCategory = "Profiles";
        private static readonly ILogger profilesLogger = LoggerManager.Instance.GetLogger(profilesCategory);

        public static ILogger Profiles(this Log logHelper)
        {
            return profilesLogger;
        }
    }
}
