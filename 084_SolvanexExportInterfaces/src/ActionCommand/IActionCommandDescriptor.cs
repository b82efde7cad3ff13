/*
 * Exposes a WPF ICommand with its icon and tooltip, plus an availability flag whose changes are
 * announced by an event.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace Solvanex.Export.Interfaces.ActionCommand
{
    public interface IActionCommandDescriptor
    {
        // Events
        event System.Action CanPerformActionChanged;

        bool CanPerformAction { get; }

        ImageSource Icon { get; }

        string ToolTip { get; }

        ICommand Command { get; }
    }
}
