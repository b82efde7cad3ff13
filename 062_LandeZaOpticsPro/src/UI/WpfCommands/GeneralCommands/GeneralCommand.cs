/*
 * Abstract base for general commands, exported as a module type; its constructors only pass no
 * gesture, one key, a key with modifiers, or a list of key and modifier pairs on to BaseCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands {
    [ExportModuleType]
    public abstract class GeneralCommand : BaseCommand {
        protected GeneralCommand() {
        }

        protected GeneralCommand(Key key) : base(key) {
        }

        protected GeneralCommand(Key key, ModifierKeys modifiers) : base(key, modifiers) {
        }

        protected GeneralCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures) : base(gestures) {
        }
    }
}
