/*
 * Moves to the next application tab on Ctrl+Tab by delegating to the injected navigation service;
 * PreviousTabCommand uses the same gesture with Shift added.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("NextTabCommand", typeof (BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class NextTabCommand : MainCommand
  {
    private readonly IApplicationNavigationService applicationNavigationService;

    [ImportingConstructor]
    public NextTabCommand(IApplicationNavigationService applicationNavigationService)
      : base(Key.Tab, ModifierKeys.Control)
    {
      // A missing navigation service fails composition with ArgumentNullException instead of
      // failing at the first key press.
      if (applicationNavigationService == null)
        throw new ArgumentNullException("applicationNavigationService");
      this.applicationNavigationService = applicationNavigationService;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      this.applicationNavigationService.SelectNextTab();
    }
  }
}
