/*
 * Watches the preferences folder for writes and raises FileChanged only for one chosen file. The
 * watcher covers the whole folder. Each Changed notification is filtered by comparing its full
 * path with the stored one, ignoring case, so the constructor argument must be a full path.
 */
using System.IO;
using System;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Plugins.LightroomLib
{
    public class PreferencesMonitor
    {
        public event EventHandler<AdobeLightroomPreferencesFileChangedEventArgs> FileChanged;

        private FileSystemWatcher watcher;
        private string fileToMonitor = null;

        public PreferencesMonitor(string fileToMonitor)
        {
            this.fileToMonitor = fileToMonitor;
            string path = AdobeLightroom.PreferencesFolder;

            // Without the folder no watcher exists and FileChanged is never raised.
            if (Directory.Exists(path))
            {
                watcher = new FileSystemWatcher(path);
                watcher.Changed += new FileSystemEventHandler(AdobeLRPrefsChanged);
                watcher.EnableRaisingEvents = true;
            }
        }
        private void AdobeLRPrefsChanged(object sender, FileSystemEventArgs e)
        {
            if( string.Compare(e.FullPath, fileToMonitor, true) == 0 && FileChanged != null)
            {
                AdobeLightroomPreferencesFileChangedEventArgs eArgs = new AdobeLightroomPreferencesFileChangedEventArgs();
               
                eArgs.Path = e.FullPath;

                FileChanged(this, eArgs);
            }
        }
    }

}
