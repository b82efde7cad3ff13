/*
 * Abstract base for image commands that adds nothing to BaseCommand and passes each gesture form
 * through unchanged: none, one key, a key with modifiers, or a list of key and modifier pairs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    [ExportModuleType]
    public abstract class ImageCommand : BaseCommand
    {
        protected ImageCommand()
        {
        }

        protected ImageCommand(Key key) : base(key)
        {
        }

        protected ImageCommand(Key key, ModifierKeys modifiers) : base(key, modifiers)
        {
        }

        protected ImageCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures)
            : base(gestures)
        {
        }
    }
}
