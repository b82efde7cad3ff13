// Stand-in for the Facebook C# SDK (not served by NuGet): where its Graph API calls go. The real
// SDK has the Graph host built in; the stand-in reads it from this setting.
using System.Configuration;

namespace Facebook
{
    /// <summary>The Graph API root: the "GraphUrl" application setting, by default the real host.</summary>
    public sealed class FacebookSettings : ApplicationSettingsBase
    {
        private static readonly FacebookSettings defaultInstance = (FacebookSettings)Synchronized(new FacebookSettings());

        public static FacebookSettings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://graph.facebook.com/")]
        public string GraphUrl
        {
            get { return (string)this["GraphUrl"]; }
        }
    }
}
