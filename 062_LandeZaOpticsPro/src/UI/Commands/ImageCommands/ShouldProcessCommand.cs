/*
 * Sets or toggles the process flag of input images from keyboard gestures or a film-strip item.
 * ShouldProcessCommand holds the shared logic, and the two exported subclasses only fix the target
 * value and gestures. Yes is bound to Ctrl+7 and Ctrl+NumPad7, and No to Ctrl+9 and Ctrl+NumPad9.
 * MEF can build each subclass with Settings.Default, or it can be built directly with a given
 * Settings instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI.Commands.ImageCommands;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{
    public abstract class ShouldProcessCommand : ImageCommand
    {
        private readonly IDopSelectionManager selectionManager;
        private readonly IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider;
        private readonly Settings settings;
        private readonly ShouldProcess shouldProcess;

        /// <summary>
        /// gestures are the key bindings passed to ImageCommand; process is the value this command
        /// sets.
        /// </summary>
        protected ShouldProcessCommand(
            IEnumerable<Tuple<Key, ModifierKeys>> gestures,
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider,
            [NotNull] Settings settings,
            ShouldProcess process) : base(gestures)
        {
            this.selectionManager = selectionManager;
            this.processingFlagAnalyticsProvider = processingFlagAnalyticsProvider;
            this.settings = settings;
            shouldProcess = process;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IDopInputItem[] selectedItems = selectionManager.SelectedItems.OfType<IDopInputItem>().ToArray();
            IDopInputItem[] items = selectedItems;
            var shouldProcessValue = shouldProcess;

            // A film-strip item parameter turns the command into a toggle for that item. Setting
            // Yes on an item already at Yes sets Maybe instead, while setting Yes on an item at No
            // or Maybe sets Yes.
            if (e.Parameter is DopItemViewModel vm)
            {
                if (vm.DopItem is IDopInputItem item)
                {
                    shouldProcessValue = item.ShouldProcess == shouldProcess ? ShouldProcess.Maybe : shouldProcess;

                    // The value chosen from the clicked item goes to the whole selection when that
                    // item is part of it, and to the clicked item alone otherwise. With two
                    // selected items at Yes and No, clicking Yes on the first sets both to Maybe.
                    items = selectedItems.Contains(item) ? selectedItems : new[] {item};
                }
            }

            // Without an item parameter the target value goes to every selected input item; other
            // item kinds were filtered out by OfType above.
            foreach (IDopInputItem item in items)
            {
                item.ShouldProcess = shouldProcessValue;
                // Analytics are updated once per changed item, with the same value each time.
                processingFlagAnalyticsProvider.UpdateFlaggedImages(shouldProcessValue);
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // A PrefsShowThumbnailYNP value of 1 disables both commands; otherwise a clicked item
            // or any primary selection is enough, even one that is not an input item.
            e.CanExecute = settings.PrefsShowThumbnailYNP != 1
                && (e.Parameter is DopItemViewModel || selectionManager.PrimarySelectedItem != null);
        }
    }

    [ExportModuleType(nameof(ShouldProcessCommandNo), typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShouldProcessCommandNo : ShouldProcessCommand
    {
        [ImportingConstructor]
        public ShouldProcessCommandNo(
            IDopSelectionManager selectionManager,
            IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider)
            : this(selectionManager, processingFlagAnalyticsProvider, Settings.Default)
        {
        }

        public ShouldProcessCommandNo(
            IDopSelectionManager selectionManager,
            IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider,
            Settings settings)
            : base(
                new[]
                {
                    new Tuple<Key, ModifierKeys>(Key.D9, ModifierKeys.Control),
                    new Tuple<Key, ModifierKeys>(Key.NumPad9, ModifierKeys.Control),
                },
                selectionManager,
                processingFlagAnalyticsProvider,
                settings,
                ShouldProcess.No)
        {
        }
    }

    [ExportModuleType(nameof(ShouldProcessCommandYes), typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShouldProcessCommandYes : ShouldProcessCommand
    {
        [ImportingConstructor]
        public ShouldProcessCommandYes(
            IDopSelectionManager selectionManager,
            IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider)
            : this(selectionManager, processingFlagAnalyticsProvider, Settings.Default)
        {
        }

        public ShouldProcessCommandYes(
            IDopSelectionManager selectionManager,
            IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider,
            Settings settings)
            : base(
                new[]
                {
                    new Tuple<Key, ModifierKeys>(Key.D7, ModifierKeys.Control),
                    new Tuple<Key, ModifierKeys>(Key.NumPad7, ModifierKeys.Control),
                },
                selectionManager,
                processingFlagAnalyticsProvider,
                settings,
                ShouldProcess.Yes)
        {
        }
    }
}
