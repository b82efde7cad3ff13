/*
 * Shows the project list of a DopProjectsListViewModel and keeps its sort, scroll position and
 * focus in step with that view model. On load it applies the view model's sort to the "cvs"
 * CollectionViewSource and subscribes to sort, rename, collection and scroll changes. Most of
 * these changes re-attach a one-shot ItemContainerGenerator handler, which centers the selected
 * project once its containers exist. Drag and drop over an item is passed to the view model's
 * commands along with that item's view model, and bring-into-view requests use the
 * sticky-header-aware helpers.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using Solvanex.Mvvm;
using Solvanex.UI.Extensions;
using Solvanex.UI.Helpers;
using LandeZa.OpticsPro.DopCommon.Comparers;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;
using PelveNex;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.UI
{
  /// <summary>
  ///   Interaction logic for ProjectsListView.xaml
  /// </summary>
  public partial class ProjectsListView : UserControl
  {
    #region Constructors

    public ProjectsListView()
    {
      InitializeComponent();
    }

    #endregion

    #region Public methods

    /// <summary>
    ///   Brings the selected project in view and to the center of the list
    /// </summary>
    /// <param name="animate">True to animate the scrolling</param>
    internal bool BringSelectionToCenter(bool animate = true)
    {
      // Returns false when there is no list view model or the selected project has no generated
      // container, for example while the list is virtualized or still being rebuilt, so callers
      // can try again later.
      var vm = DataContext as DopProjectsListViewModel;
      if (vm != null)
      {
        var listViewItem = projectsListView.ItemContainerGenerator.ContainerFromItem(vm.SelectedProject) as ListBoxItem;
        if (listViewItem != null)
        {
          listViewItem.BringIntoStickyHeaderedViewCentered(animate);
          return true;
        }
      }
      return false;
    }

    #endregion

    #region List events

    /// <summary>
    /// The data item last brought into view, or the item just added. OnItemSelected compares
    /// against it so the same item is not scrolled again.
    /// </summary>
    private object selectedItem;

    /// <summary>
    /// This handler runs once. It removes itself after the first pass that reaches
    /// ContainersGenerated, so each RefreshList or collection change re-centers only one time.
    /// </summary>
    private void OnItemContainerGeneratorStatusChanged(object sender, EventArgs eventArgs)
    {
      if (projectsListView.ItemContainerGenerator.Status ==
          GeneratorStatus.ContainersGenerated)
      {
        //Put in dispatcher as this method is called before the closing of the edit box,
        //which is not ideal in order to scroll to the center of the list
        SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance.DispatchAsync(() =>
        {
          BringSelectionToCenter();
        }
          , DispatcherPriority.Normal, true
        );

        projectsListView.ItemContainerGenerator.StatusChanged -= OnItemContainerGeneratorStatusChanged;
      }
    }

    #endregion

    #region Convenient methods

    private DopProjectViewModel GetProjectViewModel(DragEventArgs e)
    {
      // Hit-tests the pointer position relative to this control. The result is null when the
      // pointer is not over the list.
      var listViewTarget = InputHitTest(e.GetPosition(this));
      if (listViewTarget == null)
      {
        return null;
      }

      // Walks up from the element that was hit to the ListBoxItem that holds it. The result is
      // null when the pointer is over empty space or a header.
      var item =
        UIHelper.FindParent<ListBoxItem>(listViewTarget as DependencyObject);
      if (item == null)
      {
        return null;
      }
      return item.DataContext as DopProjectViewModel;
    }


    private void RefreshList(DopProjectsListViewModel vm)
    {
      // The handler is attached before the sort changes, so the regenerated containers trigger a
      // re-centering on the new order.
      projectsListView.ItemContainerGenerator.StatusChanged +=
        OnItemContainerGeneratorStatusChanged;
      var cvs = FindResource("cvs") as CollectionViewSource;
      if (cvs != null)
      {
        var list = cvs.View as ListCollectionView;
        if (list != null)
        {
          // DeferRefresh batches the clear and the new comparer into one refresh when the block is
          // disposed, instead of sorting twice.
          using (list.DeferRefresh())
          {
            list.CustomSort = null;
            // An empty FieldName leaves CustomSort null, so items keep the source collection's
            // order. A null vm, which happens when a SorterChanged sender is not the list view
            // model, is handled the same way.
            if (vm != null && !String.IsNullOrEmpty(vm.SelectedSort.FieldName))
            {
              list.CustomSort =
                new NaturalSortComparer<DopProjectViewModel>(vm.SelectedSort.FieldName, vm.SelectedSort.Direction);
            }
          }
        }
      }
    }

    private void BringItemIntoView(object sender)
    {
      var item = sender as ListBoxItem;
      if (item != null)
      {
        item.BringIntoStickyHeaderedView(true);
      }
    }

    private bool FocusOnProject(DopProjectViewModel viewModel)
    {
      var container = projectsListView.ItemContainerGenerator.ContainerFromItem(viewModel) as FrameworkElement;
      if (container != null)
      {
        container.Focus();
        return true;
      }
      return false;
    }

    #endregion

    #region Drag & Drop

    private void OnDrag(object sender, DragEventArgs e)
    {
      var viewModel = GetProjectViewModel(e);
      if (viewModel != null)
      {
        var vm = DataContext as DopProjectsListViewModel;
        if (vm != null)
        {
          // The command receives the drag arguments together with the project under the pointer,
          // packed in a Tuple.
          vm.DragCommand.Execute(new Tuple<DragEventArgs, DopProjectViewModel>(e, viewModel));
        }
      }
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
      var viewModel = GetProjectViewModel(e);
      if (viewModel != null)
      {
        var vm = DataContext as DopProjectsListViewModel;
        if (vm != null)
        {
          vm.DropCommand.Execute(new Tuple<DragEventArgs, DopProjectViewModel>(e, viewModel));
        }
      }
      else
      {
        // A drop outside any item is not forwarded and is only logged.
        Log.Helper.DopProjectsImportPlugin().Warn(() => "ProjectsListView - ListBoxItem for drop not found");
      }
    }

    private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
      var vm = DataContext as DopProjectsListViewModel;
      if (vm != null)
      {
        RefreshList(vm);
        //Data bindings update
        vm.SorterChanged += (o, args) => RefreshList(o as DopProjectsListViewModel);
        // A rename re-sorts the list, because the sort comparer may depend on the name.
        vm.ProjectNameChanged += (DopProjectViewModel model) =>
          RefreshList(vm);
        vm.Projects.CollectionChanged += ProjectsCollectionChanged;
        var scrollViewer = UIHelper.FindParent<ScrollViewer>(this);
        scrollViewer.ScrollChanged += OnScrollChanged;
      }
    }

    private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      // Only changes to the content height, from items being added, removed or resized, re-center
      // the list. Plain scrolling by the user does not.
      if (MathHelper.IsDifferentThan(e.ExtentHeightChange, 0))
      {
        BringSelectionBackToCenter();
      }
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      BringSelectionBackToCenter();
    }

    private void BringSelectionBackToCenter()
    {
      // DataContext is cast directly here, so this expects a DopProjectsListViewModel.
      // Re-centering happens only while the view model's TrackSelection is set, and without
      // animation, so it keeps up with layout changes.
      if (((DopProjectsListViewModel)DataContext).TrackSelection)
      {
        BringSelectionToCenter(false);
      }
    }

    private void ProjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        // Recording the first added item ahead of its selection makes OnItemSelected skip it. That
        // leaves the generator handler to center it once its container exists.
        selectedItem = e.NewItems[0];
        projectsListView.Focus();
      }
      projectsListView.ItemContainerGenerator.StatusChanged += OnItemContainerGeneratorStatusChanged;
    }

    private void OnItemSelected(object sender, RoutedEventArgs e)
    {
      var item = sender as FrameworkElement;
      // Reselecting the item already recorded does nothing, which avoids repeated scrolling.
      if (item != null && selectedItem != item.DataContext)
      {
        selectedItem = item.DataContext;
        BringItemIntoView(item);
      }
    }

    private void OnItemLeftMouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Control))
      {
        //When control is down, we dont want list item collection to be reordered
        e.Handled = true;
      }
    }

    #endregion

    #region Events

    private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // The click is marked handled only when the selected project's container was found and
      // focused. Otherwise the event keeps routing.
      e.Handled = FocusOnProject(projectsListView.SelectedItem as DopProjectViewModel);
    }

    private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
      // Replaces the default scroll with the sticky-header-aware one. Handled stops the default
      // bring-into-view from also running.
      BringItemIntoView(sender);
      e.Handled = true;
    }

    #endregion
  }
}
