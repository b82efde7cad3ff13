/*
 * Routed event data that pairs a preset folder with a delete or rename action, both fixed when the
 * event data is created.
 */
using System.Windows;

namespace LandeZa.OpticsPro.PresetManager
{
    public class PresetRoutedEventArgs : RoutedEventArgs
    {
        public enum PresetAction
        {
            Delete,
            Rename
        }

        public PresetRoutedEventArgs(RoutedEvent routedEvent, PresetAction action, FolderElement presetFolder)
            : base(routedEvent)
        {
            this.PresetFolder = presetFolder;
            this.Action = action;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until a sender or handler assigns it.
        /// </summary>
        public string NewName { get; set; }

        public FolderElement PresetFolder { get; private set; }

        public PresetAction Action { get; private set; }
    }
}
