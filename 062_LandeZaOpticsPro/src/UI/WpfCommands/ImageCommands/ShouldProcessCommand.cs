/*
 * Sets the ShouldProcess flag of film strip items to a fixed value. The abstract command holds all
 * the logic, and the three exported subclasses only pass Yes, No or Maybe. Items whose status is
 * Processing or Waiting are never changed.
 */
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.UI.FilmStrip;
using LandeZa.OpticsPro.UI.Main;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility.Services;
using PelveNex.UI;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using System.Collections.Generic;
using System.Linq;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    [ExportModuleType()]
    public abstract class ShouldProcessCommand : ImageCommand
    {
        #region Variables

        /// <summary>
        /// The value written to every item the command touches, fixed by the subclass constructor.
        /// </summary>
        private readonly ShouldProcess shouldProcess;

        private static readonly IDopSelectionManager SelectionManager = ServiceLocatorHelperExtension.ServiceLocator().GetModule<IDopSelectionManager>();

        #endregion

        #region Constructor

        public ShouldProcessCommand(ShouldProcess process)
        {
            shouldProcess = process;
        }

        #endregion

        #region Protected Methods(overrided)

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable<IDopItem> itemToChanged;
            var currentItem = e.Parameter as DopItemViewModel;
            // When no item is passed, or the passed item is part of the selection, the whole
            // selection is the target; otherwise only the passed item is changed.
            if (currentItem == null ||
                SelectionManager.SelectedItems.Any(item => currentItem.DopItem == item))
            {
                // The idle items are copied into a list first, so the loop works over a fixed
                // snapshot of the selection.
                itemToChanged = SelectionManager.SelectedItems.Where(item => item.ProcessingStatus != BatchStatus.Processing && item.ProcessingStatus != BatchStatus.Waiting).ToList();
                // The foreach casts each item to IDopInputItem, so a selected item of another type
                // would throw InvalidCastException.
                foreach (IDopInputItem item in itemToChanged)
                {
                    item.ShouldProcess = shouldProcess;
                }
            }
            else if (currentItem.ProcessingStatus != BatchStatus.Processing && currentItem.ProcessingStatus != BatchStatus.Waiting)
            {
                currentItem.ShouldProcess = shouldProcess;
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when there is a primary selection with at least one idle selected item, or
            // when the parameter is a DopItemViewModel that is itself idle. For example, a
            // selection whose items are all Waiting still allows an idle parameter item.
            e.CanExecute = ((SelectionManager.PrimarySelectedItem != null && SelectionManager.SelectedItems.Any(item => item.ProcessingStatus != BatchStatus.Processing && item.ProcessingStatus != BatchStatus.Waiting)) ||
                                (e.Parameter != null && e.Parameter is DopItemViewModel && ((DopItemViewModel)e.Parameter).ProcessingStatus != BatchStatus.Processing && ((DopItemViewModel)e.Parameter).ProcessingStatus != BatchStatus.Waiting));
        }

        #endregion
    }

    [ExportModuleType("ShouldProcessCommandYes", typeof(BaseCommand))]
    public class ShouldProcessCommandYes : ShouldProcessCommand
    {
        #region Contructor

        public ShouldProcessCommandYes() : base(ShouldProcess.Yes)
        {
        }
        #endregion
    }

    [ExportModuleType("ShouldProcessCommandNo", typeof(BaseCommand))]
    public class ShouldProcessCommandNo : ShouldProcessCommand
    {
        #region Constructor

        public ShouldProcessCommandNo() : base(ShouldProcess.No)
        {
        }
        #endregion
    }

    [ExportModuleType("ShouldProcessCommandMaybe", typeof(BaseCommand))]
    public class ShouldProcessCommandMaybe : ShouldProcessCommand
    {
        #region Constructor

        public ShouldProcessCommandMaybe() : base(ShouldProcess.Maybe)
        {
        }
        #endregion
    }
}
