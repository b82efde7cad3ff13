/*
 * Carries the full path of the changed preferences file to FileChanged handlers.
 */
using System;
using System.IO;

namespace LandeZa.OpticsPro.Plugins.LightroomLib
{
    public class AdobeLightroomPreferencesFileChangedEventArgs : EventArgs
    {
        public AdobeLightroomPreferencesFileChangedEventArgs()
        { }

        public string Path
        { set; get; }
    }
}
