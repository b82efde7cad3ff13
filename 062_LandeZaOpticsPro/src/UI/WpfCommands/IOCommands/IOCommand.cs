/*
 * Abstract base for the copy and move commands that adds no behaviour of its own; each constructor
 * passes its key, key with modifiers, or gesture list straight to BaseCommand.
 */
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.IOCommands
{
    [ExportModuleType]
    public abstract class IOCommand : Solvanex.UI.Commands.BaseCommand
    {
        #region Constructors

        protected IOCommand()
            : base()
        {
        }

        protected IOCommand(Key key)
            : base(key)
        {
        }

        protected IOCommand(Key key, ModifierKeys modifiers)
            : base(key, modifiers)
        {
        }

        /// <summary>
        /// Each tuple pairs a key with its modifier keys, so one command can carry several
        /// gestures.
        /// </summary>
        protected IOCommand(IEnumerable<System.Tuple<Key, System.Windows.Input.ModifierKeys>> gestures)
            : base(gestures)
        {
        }

        #endregion
    }
}
