/*
 * Moves to the previous application tab on Ctrl+Shift+Tab, which is the Shift variant of
 * NextTabCommand's gesture, by delegating to the injected navigation service.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("PreviousTabCommand", typeof (BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class PreviousTabCommand : MainCommand
  {
    private readonly IApplicationNavigationService applicationNavigationService;

    [ImportingConstructor]
    public PreviousTabCommand(IApplicationNavigationService applicationNavigationService)
      : base(Key.Tab, ModifierKeys.Control | ModifierKeys.Shift)
    {
      // A missing navigation service fails composition with ArgumentNullException rather than at
      // the first key press.
      if (applicationNavigationService == null)
        throw new ArgumentNullException("applicationNavigationService");
      this.applicationNavigationService = applicationNavigationService;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      this.applicationNavigationService.SelectPreviousTab();
    }
  }
}
