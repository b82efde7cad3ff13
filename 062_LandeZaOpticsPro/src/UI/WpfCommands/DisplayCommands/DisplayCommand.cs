/*
 * Abstract base for the display commands that adds nothing to BaseCommand and only forwards an
 * optional key, key with modifiers, or gesture list to the matching base constructor.
 */
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.DisplayCommands
{
  [ExportModuleType]
  public abstract class DisplayCommand : BaseCommand
  {
    protected DisplayCommand()
    {
    }

    protected DisplayCommand(Key key)
      : base(key)
    {
    }

    protected DisplayCommand(Key key, ModifierKeys modifiers)
      : base(key, modifiers)
    {
    }

    protected DisplayCommand(IEnumerable<Tuple<Key, ModifierKeys>> gestures)
      : base(gestures)
    {
    }
  }
}
