/*
 * Abstract base for the main-window commands that adds nothing to BaseCommand and only forwards an
 * optional key, key with modifiers, or gesture list to the base constructors.
 */
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType]
  public abstract class MainCommand : BaseCommand
  {
    protected MainCommand()
    {
    }

    protected MainCommand(Key key)
      : base(key)
    {
    }

    protected MainCommand(Key key, ModifierKeys modifiers)
      : base(key, modifiers)
    {
    }

    protected MainCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures)
      : base(gestures)
    {
    }
  }
}
