/*
 * Computes the preferences folder under the current user's roaming application-data folder, again
 * on every read.
 */
using System.IO;
using System;

namespace LandeZa.OpticsPro.Plugins.LightroomLib
{
    public static class AdobeLightroom
    {
        public static string PreferencesFolder
        {
            get
            { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Adobe\Lightroom\Preferences"); }
        }
    }
}
