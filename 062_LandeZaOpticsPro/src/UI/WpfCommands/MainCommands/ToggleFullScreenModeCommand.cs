/*
 * Toggles the main window's full-screen state when F11 or Alt+Enter is pressed, and records an
 * analytics value only when the interface ends up maximized after the toggle. The command is
 * exported as one shared instance, and both of its services are resolved lazily on first
 * execution.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Solvanex.Analytics.Interfaces;
using Solvanex.UI.Commands;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("ToggleFullScreenModeCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ToggleFullScreenModeCommand : MainCommand
    {
        private readonly Lazy<IMainWindowService> mainWindowService;
        private readonly Lazy<IAnalyticsService> analyticsService;

        [ImportingConstructor]
        public ToggleFullScreenModeCommand([NotNull] Lazy<IMainWindowService> mainWindowService, [NotNull] Lazy<IAnalyticsService> analyticsService)
            : base(new[] { new Tuple<Key, ModifierKeys>(Key.F11, ModifierKeys.None), new Tuple<Key, ModifierKeys>(Key.Enter, ModifierKeys.Alt) })
        {
            this.mainWindowService = mainWindowService;
            this.analyticsService = analyticsService;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            this.mainWindowService.Value.ToggleFullScreen();
            // Checked after the toggle, so only the switch into the maximized state is tracked.
            if (this.mainWindowService.Value.IsInterfaceMaximized)
            {
                this.analyticsService.Value.TrackValue("Fullscreen toggled", this.mainWindowService.Value);
            }
        }
    }
}
