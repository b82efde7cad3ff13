/*
 * Base class for viewer commands. It forwards its four constructor forms to BaseCommand: no
 * gesture, one key, a key with modifiers, or a list of key and modifier pairs. It adds no
 * behaviour of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    [ExportModuleType]
    public abstract class ViewerCommand : Solvanex.UI.Commands.BaseCommand
    {
        protected ViewerCommand()
            : base()
        {
        }

        protected ViewerCommand(Key key)
            : base(key)
        {
        }

        protected ViewerCommand(Key key, ModifierKeys modifiers)
            : base(key, modifiers)
        {
        }

        protected ViewerCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures)
            : base(gestures)
        {
        }
    }
}
