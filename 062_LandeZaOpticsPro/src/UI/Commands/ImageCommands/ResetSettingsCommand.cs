/*
 * Resets the correction settings of every selected image whose controller allows it, bound to
 * Ctrl+Shift+R, and reports to analytics how many were reset. Each item's controller comes from
 * the customize context that the context service keeps for the item's source. To keep the enabled
 * state current, the command follows the service's CustomizeContextChanged event. It moves its
 * ValueChanged handler from the old context's controller to the new one, so every settings change
 * asks for a CanExecute refresh.
 */
using PelveNex.Extensibility.Attributes;
using Solvanex.Analytics.Interfaces;
using Solvanex.Analytics.Converters;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensions;
using Solvanex.UI.Commands;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{
    [ExportModuleType(nameof(ResetSettingsCommand), typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ResetSettingsCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly ICustomizeContextService customizeContextService;
        private readonly ICommandRefreshService commandRefreshService;
        private readonly IAnalyticsService analyticsService;

        [ImportingConstructor]
        public ResetSettingsCommand(
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] ICustomizeContextService customizeContextService,
            [NotNull] ICommandRefreshService commandRefreshService,
            [NotNull] IAnalyticsService analyticsService)
            : base(Key.R, ModifierKeys.Control | ModifierKeys.Shift)
        {
            this.selectionManager = selectionManager;
            this.customizeContextService = customizeContextService;
            this.commandRefreshService = commandRefreshService;
            this.analyticsService = analyticsService;

            RegisterEvents();
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The array is built before any Reset call, so the count sent to analytics is the
            // number of controllers that could reset, not the number of selected items. For
            // example, 5 selected images of which 3 are resettable reset 3 and report 3.
            ICorrectionSettingsController[] controllers = selectionManager.SelectedItems
                .Select(GetController)
                .Where(x => x.CanReset)
                .ToArray();

            controllers.ForEach(x => x.Reset());

            PushAnalytics(controllers, e.Parameter);
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // With nothing selected, CanExecute is left untouched, and a fresh
            // CanExecuteRoutedEventArgs starts at false.
            if (selectionManager.SelectedItems.Any())
            {
                e.CanExecute = selectionManager.SelectedItems.Select(GetController).Any(x => x.CanReset);
            }

            e.Handled = true;
        }

        private ICorrectionSettingsController GetController(IDopItem item)
        {
            ICustomizeContext context = customizeContextService.GetContext(customizeContextService.GetDopItemSource(item));
            return context.Controller;
        }

        /// <summary>
        /// The handler is detached from the old context's controller before being attached to the
        /// new one, so this path follows one controller at a time and never subscribes twice to the
        /// same one.
        /// </summary>
        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            if (oldContext?.Controller != null)
            {
                oldContext.Controller.ValueChanged -= OnCorrectionSettingsControllerValueChanged;
            }

            if (newContext?.Controller != null)
            {
                newContext.Controller.ValueChanged += OnCorrectionSettingsControllerValueChanged;
            }
        }

        private void OnCorrectionSettingsControllerValueChanged(System.Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            commandRefreshService.RequestCanExecuteRefresh();
        }

        private void PushAnalytics(ICorrectionSettingsController[] controllers, object commandParameter)
        {
            // A null parameter is reported as the Shortcut origin; the value is then turned into
            // its description text for the Method entry.
            object paramater = commandParameter ?? ResetSettingsOrigin.Shortcut;
            string origin = (string)EnumDescriptionConverter.ConvertValue(paramater, null);

            IDictionary<string, object> analytics = new Dictionary<string, object>
            {
                { "Method", origin },
                { "Affected images", controllers.Length }
            };

            analyticsService.TrackValues("Settings reset", analytics);
        }

        private void RegisterEvents()
        {
            customizeContextService.CustomizeContextChanged += OnCustomizeContextChanged;
        }
    }
}
