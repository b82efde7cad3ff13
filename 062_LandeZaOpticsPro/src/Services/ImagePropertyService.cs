/*
 * Manages at most one floating image-properties window that shows an item's view model.
 * InitService subscribes to primary-selection and top-most-window changes. Show creates the window
 * only when none exists, binds a new DopItemViewModel and attaches the window to the current
 * top-most window. While the window is visible, later selection changes rebuild the view model
 * through the dispatcher helper. The window hides and shows again with the main window's minimize
 * and restore, and is given a new owner when its owner changes or closes. Its Closed handler
 * clears the field so that a later Show can create a new window.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using LandeZa.OpticsPro.Controls;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.UI.Commands;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;
using PelveNex.Helpers;
using PelveNex.ViewModel;
using PelveNex.Interfaces;

namespace LandeZa.OpticsPro.Services
{
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ImagePropertyService : IImagePropertyService
    {
        #region Fields
        private readonly IMainWindowService mainWindowService;
        private readonly IDopSelectionManager selectionManager;
        private readonly IExportStatusService exportStatusService;
        private readonly IRatingHelper ratingHelper;
        /// <summary>
        /// Passed to each ModuleStatusViewModel built in UpdateItemViewModel.
        /// </summary>
        private readonly BaseCommand downloadCafCommand;
        private readonly INoiseCorrectionHelper noiseCorrectionHelper;
        /// <summary>
        /// The three ShouldProcess commands are imported by contract name and passed unchanged into
        /// each DopItemViewModel.
        /// </summary>
        private readonly BaseCommand shouldProcessYesCommand;
        private readonly BaseCommand shouldProcessNoCommand;
        private readonly BaseCommand shouldProcessMaybeCommand;

        /// <summary>
        /// Non-null only while a window exists; OnPropertyWindowClosed sets it back to null, which
        /// lets Show create another window.
        /// </summary>
        private ImagePropertiesWindow propertyWindow;
        private readonly IDispatcherHelper dispatcherHelper;
        #endregion

        #region Constructor
        [ImportingConstructor]
        public ImagePropertyService(
            [NotNull] IMainWindowService mainWindowService,
            [NotNull] IDopSelectionManager selectionManager,
            [NotNull] IExportStatusService exportStatusService,
            [NotNull] IRatingHelper ratingHelper,
            [Import("DownloadCafCommand"), NotNull] BaseCommand downloadCafCommand,
            [NotNull] INoiseCorrectionHelper noiseCorrectionHelper,
            [Import("ShouldProcessCommandYes", typeof(BaseCommand)), NotNull] BaseCommand shouldProcessYesCommand,
            [Import("ShouldProcessCommandNo", typeof(BaseCommand)), NotNull] BaseCommand shouldProcessNoCommand,
            [Import("ShouldProcessCommandMaybe", typeof(BaseCommand)), NotNull] BaseCommand shouldProcessMaybeCommand
            )
        {
            // Taken from the static instance rather than imported like the other dependencies.
            dispatcherHelper = DispatcherHelper.Instance;
            this.mainWindowService = mainWindowService;
            this.selectionManager = selectionManager;
            this.exportStatusService = exportStatusService;
            this.ratingHelper = ratingHelper;
            this.downloadCafCommand = downloadCafCommand;
            this.noiseCorrectionHelper = noiseCorrectionHelper;
            this.shouldProcessYesCommand = shouldProcessYesCommand;
            this.shouldProcessNoCommand = shouldProcessNoCommand;
            this.shouldProcessMaybeCommand = shouldProcessMaybeCommand;
        }
        #endregion

        #region Methods
        #region IService Members

        public void InitService()
        {
            this.selectionManager.PrimarySelectedItemChanged += this.PrimarySelectedItemChanged;

            this.mainWindowService.TopMostWindowChanged += OnTopMostWindowChanged;
        }

        public void CloseService()
        {
            this.selectionManager.PrimarySelectedItemChanged -= this.PrimarySelectedItemChanged;
            this.mainWindowService.TopMostWindowChanged -= OnTopMostWindowChanged;

            // Close raises Closed, so OnPropertyWindowClosed still runs to unhook the handler and
            // clear the field.
            if (this.propertyWindow != null)
            {
                this.propertyWindow.DataContext = null;
                this.propertyWindow.Close();
            }
        }

        public bool CanCloseService()
        {
            return true;
        }

        #endregion

        #region IImagePropertyService methods

        /// <summary>
        /// A call made while a window exists does nothing, even with a different item. Without an
        /// argument the primary selection is shown; if that is also null, the window opens with no
        /// DataContext.
        /// </summary>
        public void Show(IDopItem item = null)
        {
            if (this.propertyWindow != null)
            {
                return;
            }

            this.propertyWindow = new ImagePropertiesWindow();
            this.propertyWindow.Closed += this.OnPropertyWindowClosed;

            // The view model is bound before the window is first shown.
            this.UpdateItemViewModel(this.propertyWindow, item ?? this.selectionManager.PrimarySelectedItem);

            this.propertyWindow.Show();

            // Called directly so the new window gets an owner now rather than on the next
            // TopMostWindowChanged event.
            this.OnTopMostWindowChanged();

            // Only Hide removes this handler.
            Application.Current.MainWindow.StateChanged += this.OnWindowStateChanged;
        }

        /// <summary>
        /// Closing raises Closed, whose handler clears the field, so the next Show builds a new
        /// window.
        /// </summary>
        public void Hide()
        {
            if (this.propertyWindow != null)
            {
                Application.Current.MainWindow.StateChanged -= this.OnWindowStateChanged;
                this.propertyWindow.Close();
            }
        }

        #endregion

        /// <summary>
        /// Returns null when no window is open or when its DataContext is not a DopItemViewModel.
        /// </summary>
        internal DopItemViewModel GetViewModel()
        {
            return this.propertyWindow == null ?
                null
                : this.propertyWindow.DataContext as DopItemViewModel;
        }

        /// <summary>
        /// Moves the Closing subscription from the old owner to the new one, so only the current
        /// owner can trigger a change of owner. Then it activates the window and the owner and
        /// gives the window focus. If there is no top-most window, the window is left without an
        /// owner.
        /// </summary>
        private void OnTopMostWindowChanged()
        {
            if (this.propertyWindow != null)
            {
                if (this.propertyWindow.Owner != null)
                {
                    this.propertyWindow.Owner.Closing -= this.OnTopMostWindowClosing;
                }

                this.propertyWindow.Owner = this.mainWindowService.TopMostWindow;
                this.propertyWindow.Activate();

                if (this.propertyWindow.Owner != null)
                {
                    this.propertyWindow.Owner.Activate();
                    this.propertyWindow.Owner.Closing += this.OnTopMostWindowClosing;
                }

                this.propertyWindow.Focus();
            }
        }

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            if (this.propertyWindow != null)
            {
                // Minimizing the main window hides the property window; any other state shows it
                // again if it is hidden.
                if (((Window)sender).WindowState == WindowState.Minimized)
                {
                    this.propertyWindow.Hide();
                }
                else if (!this.propertyWindow.IsVisible)
                {
                    this.propertyWindow.Show();
                }
            }
        }

        /// <summary>
        /// In WPF an owned window closes with its owner, so handing ownership to the main window
        /// keeps the property window open when a top-most window closes.
        /// </summary>
        private void OnTopMostWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.propertyWindow != null)
            {
                this.propertyWindow.Owner = Application.Current.MainWindow;
            }
        }

        /// <summary>
        /// Runs on every close path (Hide, CloseService or the user). It unhooks itself and drops
        /// the reference.
        /// </summary>
        private void OnPropertyWindowClosed(object sender, EventArgs e)
        {
            this.propertyWindow.Closed -= this.OnPropertyWindowClosed;
            this.propertyWindow.DataContext = null;
            this.propertyWindow = null;
        }

        private void PrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
        {
            // The window is read only inside the action run by the dispatcher helper. The
            // visibility check there skips a window that is hidden or closed by then.
            this.dispatcherHelper.DispatchAsync(() =>
            {
                if (this.propertyWindow != null && this.propertyWindow.IsVisible)
                {
                    this.UpdateItemViewModel(this.propertyWindow, args.NewPrimarySelectedItem);
                }
            });

        }

        private void UpdateItemViewModel(ImagePropertiesWindow window, IDopItem dopItem)
        {
            if (window == null)
            {
                return;
            }

            // Cleanup is called on the previous view model before it is replaced.
            var oldViewModel = window.DataContext as ViewModelBase;
            if (oldViewModel != null)
            {
                oldViewModel.Cleanup();
            }

            if(dopItem != null)
            {
                // A new set of child view models is built for each item rather than reused.
                var itemStatus = new ExportStatusViewModel(dopItem, this.exportStatusService, this.dispatcherHelper);
                var itemRating = new RatingViewModel(dopItem, this.ratingHelper, DispatcherHelper.Instance);
                var moduleStatus = new ModuleStatusViewModel(dopItem, this.downloadCafCommand, this.dispatcherHelper);
                
                var itemViewModel = new DopItemViewModel(dopItem, this.selectionManager.CurrentList, null, itemStatus, itemRating, moduleStatus, this.dispatcherHelper, this.noiseCorrectionHelper, this.shouldProcessYesCommand, this.shouldProcessNoCommand, this.shouldProcessMaybeCommand);
                window.DataContext = itemViewModel;
            }
            else
            {
                // A null item clears the binding and leaves the window empty.
                window.DataContext = null;
            }
        }
        #endregion
    }
}
