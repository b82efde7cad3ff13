/*
 * Abstract base for import plug-in commands, carrying the LogInterfaceMethodCalls and
 * ExportModuleType attributes. Its constructors only forward to BaseCommand, with no gesture, a
 * single key, a key with modifiers, or a list of key and modifier pairs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using LandeZa.Shared.Core.Aspects;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    [LogInterfaceMethodCalls]
    [ExportModuleType]
    public abstract class ImportPluginCommand : BaseCommand
    {
        protected ImportPluginCommand()
            : base()
        {
        }

        protected ImportPluginCommand(Key key) : base(key)
        {
        }

        protected ImportPluginCommand(Key key, ModifierKeys modifiers) : base(key, modifiers)
        {
        }

        protected ImportPluginCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures) : base(gestures)
        {
        }
    }
}
