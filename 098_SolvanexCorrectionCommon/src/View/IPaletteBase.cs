/*
 * Palette view members other code relies on: input element behaviour, enablement and data-context
 * change events, and the DataContext itself.
 */
using System.Windows;

namespace Solvanex.Correction.Common.View
{
    public interface IPaletteBase : IInputElement
    {
        event DependencyPropertyChangedEventHandler IsEnabledChanged;
        event DependencyPropertyChangedEventHandler DataContextChanged;

        object DataContext { get; set; }
    }
}
