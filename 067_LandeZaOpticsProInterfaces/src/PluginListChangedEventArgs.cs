/*
 * Event data describing a change to an import plugin's list, holding the plugin, the kind of
 * change and an optional new value.
 */
using System;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;

namespace LandeZa.OpticsPro.Interfaces
{
    public class PluginListChangedEventArgs : EventArgs
    {
        public PluginListChangedEventArgs(IImportPlugin importPlugin)
        {
            this.ImportPlugin = importPlugin;
            // The one-argument form means a new list was selected, so NewValue defaults to an
            // empty string rather than null.
            Action = ListChangeAction.NewListSelected;
            NewValue = string.Empty;
        }

        public PluginListChangedEventArgs(IImportPlugin importPlugin, ListChangeAction changeAction, string newValue)
            : this(importPlugin)
        {
            Action = changeAction;
            NewValue = newValue;
        }

        public IImportPlugin ImportPlugin { get; private set; }
        public ListChangeAction Action { get; private set; }
        public string NewValue { get; set; }
    }
}
