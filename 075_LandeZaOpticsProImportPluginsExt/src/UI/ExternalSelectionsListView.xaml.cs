/*
 * Code-behind for a list of external selections that keeps the selected entry scrolled into view
 * and shows deletion confirmation dialogs. On load it refreshes the view model's collection view
 * and hooks collection changes and the enclosing ScrollViewer; on unload it detaches these and its
 * messenger registration. A one-shot StatusChanged handler, attached on refresh and on each
 * collection change, centers the selection with animation once containers exist. Later size or
 * extent changes re-center it without animation while TrackSelection is set.
 */
namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.UI
{
    using System;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    using PelveNex;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel;
    using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.UI;
    using Solvanex.UI.Helpers;
    using Solvanex.UI.Extensions;
    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    ///  UserControl that displays a list of external selections.
    /// </summary>
    public partial class ExternalSelectionsListView : UserControl
    {
        /// <summary>
        /// Last data item handled here: the first item of an Add, or the most recently selected
        /// item. OnItemSelected compares against it to decide whether to scroll.
        /// </summary>
        private object selectedItem;

        /// <summary>
        /// Kept so OnUnloaded detaches from the same instances OnLoaded subscribed to, then clears
        /// them.
        /// </summary>
        private INotifyCollectionChanged subscribedSelections;

        private ScrollViewer subscribedScrollViewer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalSelectionsListView"/> class.
        /// </summary>
        public ExternalSelectionsListView()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Unloaded += this.OnUnloaded;
            // The token is the DataContext at this moment, so only dialog messages sent with that
            // view model as their token reach this control.
            Messenger.Default.Register(this, this.DataContext, new Action<Solvanex.Mvvm.DialogBox.ShowDialogMessage<DeletionConfirmationDialog, bool>>(this.ShowDeletionConfirmationDialog));
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister(this, this.DataContext, new Action<Solvanex.Mvvm.DialogBox.ShowDialogMessage<DeletionConfirmationDialog, bool>>(this.ShowDeletionConfirmationDialog));
            if (this.subscribedSelections != null)
            {
                this.subscribedSelections.CollectionChanged -= this.OnExternalSelectionsCollectionChanged;
                this.subscribedSelections = null;
            }

            if (this.subscribedScrollViewer != null)
            {
                this.subscribedScrollViewer.ScrollChanged -= this.OnScrollChanged;
                this.subscribedScrollViewer = null;
            }
        }

        /// <summary>
        /// Shows the dialog modally over this control's window, with the message sender as its
        /// DataContext. A cancelled dialog returns false, so no callback runs; a null result runs
        /// the callback with false.
        /// </summary>
        private void ShowDeletionConfirmationDialog(Solvanex.Mvvm.DialogBox.ShowDialogMessage<DeletionConfirmationDialog, bool> obj)
        {
            obj.Instance.Owner = Window.GetWindow(this);
            obj.Instance.DataContext = obj.Sender;
            var result = obj.Instance.ShowDialog();
            if (result ?? true)
            {
                obj.Execute(obj.Instance.DialogResult ?? false);
            }
        }

        /// <summary>
        /// Brings the selected image in the list into the center of the view.
        /// </summary>
        /// <param name="animate">if set to <c>true</c> [animate].</param>
        /// <returns>The operation result.</returns>
        internal bool BringSelectionToCenter(bool animate)
        {
            var viewModel = this.DataContext as ExternalSelectionsListViewModel;
            if (viewModel == null)
            {
                return false;
            }

            // ContainerFromItem returns null when the selected item has no generated container
            // yet, so false means nothing was scrolled.
            var selectedListBoxItem = this.ExternalSelectionsListBox.ItemContainerGenerator.ContainerFromItem(viewModel.SelectedExternalSelection) as ListBoxItem;
            if (selectedListBoxItem != null)
            {
                selectedListBoxItem.BringIntoStickyHeaderedViewCentered(animate);
                return true;
            }

            return false;
        }

        private void OnItemContainerGeneratorStatusChanged(object sender, EventArgs eventArgs)
        {
            // Earlier statuses leave the handler attached until generation completes. Once it
            // completes, the handler removes itself, so each refresh or collection change centers
            // the selection only once.
            if (this.ExternalSelectionsListBox.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance.DispatchAsync(
                    () =>
                    { this.BringSelectionToCenter(true); },
                    DispatcherPriority.Normal,
                    true);

                // Unregister
                this.ExternalSelectionsListBox.ItemContainerGenerator.StatusChanged -= this.OnItemContainerGeneratorStatusChanged;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            this.RefreshList();
            var viewModel = this.DataContext as ExternalSelectionsListViewModel;
            if (viewModel != null)
            {
                viewModel.ExternalSelections.CollectionChanged += this.OnExternalSelectionsCollectionChanged;
                this.subscribedSelections = viewModel.ExternalSelections;
                // The nearest enclosing ScrollViewer is used, so its extent changes drive
                // re-centering.
                this.subscribedScrollViewer = UIHelper.FindParent<ScrollViewer>(this);
                this.subscribedScrollViewer.ScrollChanged += this.OnScrollChanged;
            }
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only extent changes count. Scrolling by 50 pixels leaves ExtentHeightChange at 0 and
            // is ignored, while content growing by 120 pixels re-centers. The 0.0001 tolerance
            // absorbs rounding noise.
            if (MathHelper.IsDifferentThan(e.ExtentHeightChange, 0d, 0.0001))
            {
                this.BringSelectionBackToCenter();
            }
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.BringSelectionBackToCenter();
        }

        private void BringSelectionBackToCenter()
        {
            // Skipped unless TrackSelection is set, and not animated, unlike centering after
            // container generation.
            if (((ExternalSelectionsListViewModel)this.DataContext).TrackSelection)
            {
                this.BringSelectionToCenter(false);
            }
        }

        private void OnExternalSelectionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // When this item later becomes selected, OnItemSelected sees the same object and
                // does not scroll to it again.
                this.selectedItem = e.NewItems[0];
                this.ExternalSelectionsListBox.Focus();
            }

            // need to trigger after items are generated and materialized
            this.ExternalSelectionsListBox.ItemContainerGenerator.StatusChanged += this.OnItemContainerGeneratorStatusChanged;
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            var listBoxItem = sender as FrameworkElement;
            if (listBoxItem != null && this.selectedItem != listBoxItem.DataContext)
            {
                this.selectedItem = listBoxItem.DataContext;

                this.BringItemIntoView(listBoxItem);
            }
        }

        private void OnItemLeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While Ctrl is held, the press is marked handled, so later handlers on its route
            // ignore it. Without Ctrl it passes through unchanged.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                e.Handled = true;
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handled only when the selected item has a generated container to focus. With no
            // selection or no container, the event keeps routing.
            e.Handled = this.FocusOnExternalSelection(this.ExternalSelectionsListBox.SelectedItem as ExternalSelectionViewModel);
        }

        private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            this.BringItemIntoView(sender);
            // Marking it handled stops the enclosing ScrollViewer's default bring-into-view, so
            // only the sticky-header-aware placement applies.
            e.Handled = true;
        }

        private void BringItemIntoView(object sender)
        {
            var listBoxItem = sender as ListBoxItem;
            if (listBoxItem != null)
            {
                listBoxItem.BringIntoStickyHeaderedView(true);
            }
        }

        private bool FocusOnExternalSelection(ExternalSelectionViewModel viewModel)
        {
            var listBoxItem = this.ExternalSelectionsListBox.ItemContainerGenerator.ContainerFromItem(viewModel) as FrameworkElement;
            if (listBoxItem != null)
            {
                listBoxItem.Focus();
                return true;
            }

            return false;
        }

        private void RefreshList()
        {
            // Attached before Refresh so the one-shot centering handler is already listening when
            // containers regenerate.
            this.ExternalSelectionsListBox.ItemContainerGenerator.StatusChanged += this.OnItemContainerGeneratorStatusChanged;

            // Refresh re-applies the view's sorting and filtering. Nothing is refreshed when the
            // DataContext lacks the interface or has no view.
            var interfaceForRefresh = this.DataContext as IExternalSelectionsListViewModel;
            if (interfaceForRefresh != null)
            {
                ListCollectionView view = interfaceForRefresh.ListCollectionView;
                if (view != null)
                {
                    view.Refresh();
                }
            }
        }
    }
}
