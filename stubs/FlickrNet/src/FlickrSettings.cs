// Stand-in for the FlickrNet library (not served by NuGet): where its calls go. The real library
// has the service hosts built in; the stand-in reads them from this setting.
using System.Configuration;

namespace FlickrNet
{
    /// <summary>
    /// The services URL the stand-in sends every call to (REST "rest/", upload "upload/" and OAuth
    /// "oauth/..." below it): the "ApiUrl" application setting, by default the real host.
    /// </summary>
    public sealed class FlickrSettings : ApplicationSettingsBase
    {
        private static readonly FlickrSettings defaultInstance = (FlickrSettings)Synchronized(new FlickrSettings());

        public static FlickrSettings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://api.flickr.com/services/")]
        public string ApiUrl
        {
            get { return (string)this["ApiUrl"]; }
        }
    }
}
