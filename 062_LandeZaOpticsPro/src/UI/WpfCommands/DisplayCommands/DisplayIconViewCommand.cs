/*
 * Display command exported under the name DisplayIconViewCommand as a shared BaseCommand part, so
 * one instance is reused; it declares no constructor, so no key gesture is passed to the base.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.DisplayCommands
{
  [ExportModuleType("DisplayIconViewCommand", typeof(Solvanex.UI.Commands.BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class DisplayIconViewCommand : DisplayCommand
  {
    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
    }
  }
}
