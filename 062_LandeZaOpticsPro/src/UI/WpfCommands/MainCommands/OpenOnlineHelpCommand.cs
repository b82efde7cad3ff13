/*
 * Opens the online help address from resources on F1 and records an analytics event saying whether
 * the command came from a shortcut or from the menu.
 */
using Solvanex.Analytics.Interfaces;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Properties;
using PelveNex;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("OpenOnlineHelpCommand", typeof(Solvanex.UI.Commands.BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class OpenOnlineHelpCommand : MainCommand
  {
    private readonly IAnalyticsService analyticsService;

    [ImportingConstructor]
    public OpenOnlineHelpCommand([NotNull] IAnalyticsService analyticsService)
      : base(Key.F1)
    {
      if (analyticsService == null)
        throw new ArgumentNullException("analyticsService");
      this.analyticsService = analyticsService;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // The TryStart result is ignored, so the analytics event is recorded even when the address
      // could not be opened.
      SingletonProviderBase<ProcessHelper, ProcessHelper>.Instance.TryStart(Resources.MenuOnlineHelpURL, null);
      Dictionary<string, object> values = new Dictionary<string, object>();
      // A null parameter, as sent by the key gesture, counts as Shortcut; any non-null parameter
      // counts as Menu.
      values["Method"] = e.Parameter == null ? "Shortcut" : "Menu";
      this.analyticsService.TrackValues("Online help link opened", values);
    }
  }
}
