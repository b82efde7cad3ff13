/*
 * Code-behind for the processing tab: it hosts an output-settings panel bound to a shared settings
 * manager, creates the processing view model on load and passes list, filter, drag-and-drop and
 * virtualization events to it. The settings manager and the process command are static, resolved
 * once through the service locator and shared by every instance. Setting the DataContext on load
 * subscribes this view to the view model's filter and refresh events. Those events either refresh
 * the whole "cvs" collection view or re-commit a single item. Dropping a list of items runs the
 * process command, and the add button copies a chosen output setting into the active list and
 * saves it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using LandeZa.OpticsPro.Controls;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.UI.Processing;
using PelveNex.DataBinding;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.ProcessTabView
{
    public partial class ProcessTabItem
    {
        #region EventHandler
        public delegate void CollectionContentChangedHandler();
        public event CollectionContentChangedHandler OnCollectionContentChanged;

        public delegate void BatchStatusChangedHandler();
        public event BatchStatusChangedHandler OnBatchStatusChanged;
        #endregion

        #region Attributs
        /// <summary>
        /// Static, so every tab instance reads and changes the same active output settings.
        /// </summary>
        private static readonly IDopOutputSettingsManager outputSettingsManager = 
            ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<IDopOutputSettingsManager>(null);

        /// <summary>
        /// Looked up by the name "ProcessProjectCommand"; drops execute it with this control as the
        /// target.
        /// </summary>
        public static readonly RoutedCommand ProcessProjectCommand = 
            ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<BaseCommand>("ProcessProjectCommand");

        /// <summary>
        /// Shown inside the OSDocker scroller; its xOutputs list is bound to the manager's active
        /// settings.
        /// </summary>
        private OutputSettingsCtrl _outputSettingsCtrl;
        #endregion

        #region Constructor
        public ProcessTabItem()
        {
            InitializeComponent();


            // --- > Here: Add OutputSetting
            _outputSettingsCtrl = new OutputSettingsCtrl();
            // Runs before the binding below is built, because the binding captures whatever
            // ActiveOutputSettings object exists at that moment.
            outputSettingsManager.RestoreSettings();
            OSDocker.Scroller.Content = _outputSettingsCtrl;
            OSDocker.OnVisibilityChanged +=_OnOSDockerVisibilityChanged;
            var binding = new Binding { Source = outputSettingsManager.ActiveOutputSettings };
            _outputSettingsCtrl.xOutputs.SetBinding(ItemsControl.ItemsSourceProperty, binding);
            // A saved false starts the docker collapsed; a saved true keeps the visibility set in
            // XAML.
            if (!Properties.Settings.Default.OutputSettingIsVisible)
            {
                OSDocker.SiteVisibility = Visibility.Collapsed;
            }

        }

        #endregion

        #region Event

        /// <summary>
        /// Each Loaded creates a new ProcessingServiceViewModel; the DataContext change then runs
        /// OnDataContextChanged, which hooks its events.
        /// </summary>
        private void _OnLoaded(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).InjectViewMenu(ApplicationNavigationTab.ProcessTab);

            var processService = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<IProcessingService>();

            DataContext = new ProcessingServiceViewModel(processService);
        }

        /// <summary>
        /// Subscribes this view to the current view model's FilterChanged and RefreshCollectionView
        /// events.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (DataContext as ProcessingServiceViewModel).FilterChanged += new EventHandler(OnProcessTabItemFilterChanged);
            (DataContext as ProcessingServiceViewModel).RefreshCollectionView += new EventHandler(RefreshCollectionView);
        }

        /// <summary>
        /// The sender is the modified item; the work is queued through DispatcherHelper at Normal
        /// priority rather than run inline.
        /// </summary>
        private void RefreshCollectionView(object sender, EventArgs e)
        {
            CollectionViewSource cvs = FindResource("cvs") as CollectionViewSource;

            if (cvs != null && sender != null)
                DispatcherHelper.DispatchAsync(() => this.HandleModifiedItem(cvs, sender), DispatcherPriority.Normal);
        }

        private void HandleModifiedItem(CollectionViewSource source, object sender)
        {
            // Only items still in Items are handled, so an item removed before the queued call
            // runs is skipped; EditItem followed by CommitEdit makes the view re-apply filter and
            // sort to that one item without a full refresh.
            if ((DataContext as ProcessingServiceViewModel).Items.Contains(sender as ProcessingItemViewModel))
            {
                ((IEditableCollectionView)ThumbBatchProcessListView.Items).EditItem(sender);
                ((IEditableCollectionView)ThumbBatchProcessListView.Items).CommitEdit();
            }
        }

        /// <summary>
        /// Copies the docker state onto the header grid and saves it to user settings, which the
        /// constructor reads on the next start.
        /// </summary>
        void _OnOSDockerVisibilityChanged(Visibility newVisibilityState)
        {
            gridOutputSettingsHeader.Visibility = newVisibilityState;
            Properties.Settings.Default.OutputSettingIsVisible = newVisibilityState == Visibility.Visible;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Only disallowed drops are changed and handled; allowed ones keep the Copy effect set by
        /// _OnDragEnter.
        /// </summary>
        private void _OnDragOver(object sender, DragEventArgs e)
        {
            if (!_IsDropAllowed(e))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only data in the List&lt;IDopItem&gt; format is accepted; any other dragged format is
        /// rejected.
        /// </summary>
        private bool _IsDropAllowed(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(List<IDopItem>)))
                return true;

            return false;
        }

        private void _OnDragEnter(object sender, DragEventArgs e)
        {
            if (_IsDropAllowed(e))
                e.Effects = DragDropEffects.Copy;
            else
                e.Effects = DragDropEffects.None;

            e.Handled = true;
        }

        /// <summary>
        /// The dropped data is not read here; the command runs with a null parameter when
        /// CanExecute allows it.
        /// </summary>
        private void _OnItemsDropped(object sender, DragEventArgs e)
        {
            if (!_IsDropAllowed(e))
                return;

            if (ProcessProjectCommand.CanExecute(null, this))
                ProcessProjectCommand.Execute(null, this);
        }

        /// <summary>
        /// Null is ignored; otherwise the setting is added to the shared active list that xOutputs
        /// shows.
        /// </summary>
        private void _AddOutputSetting(LandeZa.OpticsPro.OutputSettings.FileOutputSettings os)
        {
            if (os == null)
                return;

            outputSettingsManager.ActiveOutputSettings.Add(os);
        }
        /// <summary>
        /// The menu is rebuilt on every click from AvailableOutputSettings, and each entry keeps
        /// its setting in Tag for _OnAddOutputSetting; with no available settings an empty menu
        /// opens.
        /// </summary>
        private void _OnAddOutputClick(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = new ContextMenu();
            foreach (var outputSetting in outputSettingsManager.AvailableOutputSettings)
            {
                var availableItem = new MenuItem();
                availableItem.Header = outputSetting.OutputName;
                availableItem.Tag = outputSetting;
                availableItem.Click += _OnAddOutputSetting;
                menu.Items.Add(availableItem);
            }
            menu.IsOpen = true;

        }
        /// <summary>
        /// The chosen template is copied rather than added, so the available entry stays unchanged;
        /// the copy gets a name from BuildUniqueName and a fresh Guid, then the active settings are
        /// saved.
        /// </summary>
        private void _OnAddOutputSetting(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            var prdos = menuItem.Tag as PelveNex.OutputSettings.FileOutputSettings;
            if (prdos == null)
                return;
            var newOs = new PelveNex.OutputSettings.FileOutputSettings(prdos);
            newOs.OutputName = outputSettingsManager.BuildUniqueName(newOs.OutputName);
            newOs.ID = Guid.NewGuid();
            _AddOutputSetting(newOs);
            outputSettingsManager.SaveCurrentSettings();
        }
        //Selected item change
        private void OnSelectionProcessingItemsChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null until _OnLoaded has set the view model.
            ProcessingServiceViewModel viewModel = this.DataContext as ProcessingServiceViewModel;

            if (viewModel == null)
                return;

            viewModel.OnSelectedItemChanged(sender, e);
            // Read from the list, not from the event args, so clearing the selection sets
            // SelectedItem to null.
            viewModel.SelectedItem = ThumbBatchProcessListView.SelectedItem as ProcessingItemViewModel;
        }

        /// <summary>
        /// Opens the button's own context menu and anchors it to the button when no placement
        /// target is set.
        /// </summary>
        private void OnFilterButtonClick(object sender, RoutedEventArgs e)
        {
            var clickedButton = sender as ButtonBase;

            if (clickedButton != null)
            {
                if (clickedButton.ContextMenu.PlacementTarget == null)
                    clickedButton.ContextMenu.PlacementTarget = clickedButton;
                clickedButton.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// The button shows as checked when any entry that has a filter other than ResetFilter is
        /// unchecked; for example, three filters with one unchecked give true, and all checked give
        /// false.
        /// </summary>
        private void OnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            bool isFiltered = false;

            foreach (ProcessingItemFilterViewModel item in (this.DataContext as ProcessingServiceViewModel).FilterList)
            {
                if (item.Filter != null && item.Filter.FilterName != "ResetFilter" && !item.IsChecked)
                {
                    isFiltered = true;
                    break;
                }
            }

            FilterButton.IsChecked = isFiltered;
        }


        //Filter
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            (this.DataContext as ProcessingServiceViewModel).CollectionViewSourceFilter(sender, e);
        }

        /// <summary>
        /// A full refresh runs CollectionViewSource_Filter again for every item.
        /// </summary>
        private void OnProcessTabItemFilterChanged(object sender, EventArgs e)
        {
            CollectionViewSource cvs = FindResource("cvs") as CollectionViewSource;

            if (cvs != null)
                cvs.View.Refresh();
        }

        /// <summary>
        /// Called when the virtualizing panel drops an item; a ProcessingItemViewModel has its
        /// pending thumbnail load cancelled, and other items are ignored.
        /// </summary>
        private void OnCleanUpVirtualizedTilePanelItem(object sender, object item)
        {
            if (item is ProcessingItemViewModel)
                (item as ProcessingItemViewModel).CancelThumbnailLoading();
            
        }


        #endregion
    }
}
