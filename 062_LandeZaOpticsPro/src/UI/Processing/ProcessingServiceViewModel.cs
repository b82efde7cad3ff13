/*
 * Presents a processing service's queue to a WPF view. It mirrors the service's item collection
 * into an observable list of item view models, tracks the view's multi-selection and exposes
 * commands to start, stop, remove and open items. Service events drive it: collection changes are
 * posted to the dispatcher and applied to the mirror under a lock, status changes raise IsStarted,
 * and an empty-batch event may show a completion dialog. Filter modules loaded at construction
 * decide which items the view's CollectionViewSource shows, and FilterChanged and
 * RefreshCollectionView tell the view when to re-filter. Cleanup detaches the StatusChanged and
 * item-collection handlers from the service.
 */
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Export;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.Commands;
using LandeZa.OpticsPro.UI.FilmStrip;
using LandeZa.OpticsPro.UI.Process;
using LandeZa.OpticsPro.UI.ProcessTabView;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using Solvanex.UI.Commands;
using PelveNex.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace LandeZa.OpticsPro.UI.Processing
{
  using Services = PelveNex.Extensibility.Services;
  public class ProcessingServiceViewModel : ViewModelBase
  {
    private readonly IProcessingService processingService;
    /// <summary>
    /// Filter view models in module Order, plus one entry with a null Filter placed before the last
    /// one; entries with a null Filter are skipped both when filtering and when resetting.
    /// </summary>
    private readonly ObservableCollection<ProcessingItemFilterViewModel> filterList = new ObservableCollection<ProcessingItemFilterViewModel>();
    /// <summary>
    /// Mirror of processingService.Items, changed only inside the dispatched block of
    /// ItemsCollectionChanged; StopProcessing and HasItems lock it too.
    /// </summary>
    private readonly ObservableCollection<ProcessingItemViewModel> items = new ObservableCollection<ProcessingItemViewModel>();
    /// <summary>
    /// Kept in step with the view's multi-selection by OnSelectedItemChanged; the editor lists and
    /// the open-with and remove commands read it, while the single-item commands read SelectedItem
    /// instead.
    /// </summary>
    private readonly ObservableCollection<ProcessingItemViewModel> selectedList = new ObservableCollection<ProcessingItemViewModel>();
    private readonly ICommand startProcessingCommand;
    private readonly ICommand stopProcessingCommand;
    private readonly ICommand openInputItemsWithCommand;
    private readonly ICommand openOutputItemsWithCommand;
    private readonly ICommand removeItemsFromQueueCommand;
    private readonly ICommand imagePropertiesCommand;
    private readonly ICommand openFileInExplorerCommand;
    private readonly ProcessingServiceStatisticsViewModel statistics;
    private double itemSize;

    /// <summary>
    /// Raised with the item view model as sender whenever that item's ProcessingStatus changes, so
    /// the view can re-run CollectionViewSourceFilter for filters that depend on status.
    /// </summary>
    public event EventHandler RefreshCollectionView;

    /// <summary>
    /// Handles the service's empty-batch event; the completion dialog appears only while the
    /// preference allows it and the batch was not ended through StopProcessing.
    /// </summary>
    private void OnEmptyBatchProcess(uint processedItemsCount)
    {
      if (Settings.Default.PrefsAskAgainForPostProcessDialogBox && !this.StoppedByUser)
      {
        DispatcherHelper.DispatchSync((Action) (() =>
        {
          EndProcessDialog endProcessDialog = new EndProcessDialog();
          endProcessDialog.Owner = Application.Current.MainWindow;
          endProcessDialog.Header = Resources.ProcessingEndHeader;
          endProcessDialog.Message = string.Format(Resources.ProcessingEndMessage, (object) processedItemsCount);
          endProcessDialog.DontShowAgain = false;
          endProcessDialog.ShowDialog();
          // Ticking DontShowAgain clears the preference, so later batches skip the dialog.
          Settings.Default.PrefsAskAgainForPostProcessDialogBox = !endProcessDialog.DontShowAgain;
        }), DispatcherPriority.Normal);
      }
      // Cleared whether or not the dialog appeared, so a user stop suppresses only this one
      // end-of-batch dialog.
      this.StoppedByUser = false;
    }

    /// <summary>
    /// Optionally asks for confirmation, stops the service, then takes out of the queue every item
    /// whose status is neither Completed nor Warning, so only finished results stay listed.
    /// </summary>
    private void StopProcessing()
    {
      if (Settings.Default.PrefsAskAgainForStopDialogBox)
      {
        string.Format(Resources.ProcessingStopHeader, Resources.Ok, Resources.Resume);
        PostProcessDialogBox postProcessDialogBox = new PostProcessDialogBox();
        ((Window) postProcessDialogBox).Owner = MainWindowServiceExtension.MainWindow(Services.Helper).TopMostWindow;
        ((Window) postProcessDialogBox).ShowDialog();
        bool? dialogResult = ((Window) postProcessDialogBox).DialogResult;
        // Returns only when DialogResult holds false; a true or null result goes on to stop.
        if (!dialogResult.GetValueOrDefault() && dialogResult.HasValue)
          return;
      }
      this.processingService.Stop();
      // OnEmptyBatchProcess reads this flag to skip its dialog for a batch the user stopped.
      this.StoppedByUser = true;
      List<ProcessingItemViewModel> itemsToRemove;
      lock (this.items)
      {
        // The candidates are copied under the lock and removed afterwards, because each removal
        // changes the service's collection and so, through ItemsCollectionChanged, the mirror.
        // Example: statuses Completed, Processing, Warning leave only the Processing item to
        // remove.
        itemsToRemove = new List<ProcessingItemViewModel>(Enumerable.ToList<ProcessingItemViewModel>(Enumerable.Where<ProcessingItemViewModel>((IEnumerable<ProcessingItemViewModel>) this.items, (Func<ProcessingItemViewModel, bool>) (i => i.ProcessingStatus != BatchStatus.Completed && i.ProcessingStatus != BatchStatus.Warning))));
      }
      foreach (ProcessingItemViewModel processingItemViewModel in itemsToRemove)
        this.processingService.RemoveItemFromQueue(processingItemViewModel.ProcessingItem);
    }

    /// <summary>
    /// Rebuilt on every read, which is why OnSelectedItemChanged raises a change for it. It holds
    /// the browse entry plus one entry per ExternalEditor.Editors when at least one selected
    /// DopItem is an IDopInputItem; otherwise it is empty.
    /// </summary>
    public ObservableCollection<ExternalEditorItem> InputExternalEditorItems
    {
      get
      {
        ObservableCollection<ExternalEditorItem> observableCollection = new ObservableCollection<ExternalEditorItem>();
        IEnumerable<IDopItem> source = Enumerable.ToList<IDopInputItem>(Enumerable.OfType<IDopInputItem>((IEnumerable) Enumerable.Select<ProcessingItemViewModel, IDopItem>((IEnumerable<ProcessingItemViewModel>) this.selectedList, (Func<ProcessingItemViewModel, IDopItem>) (item => item.ProcessingItem.DopItem))));
        if (Enumerable.Any<IDopItem>(source))
        {
          observableCollection.Add(ExternalEditorItem.BrowseItem);
          foreach (ExternalEditor editor in ExternalEditor.Editors)
            observableCollection.Add(new ExternalEditorItem(editor));
        }
        return observableCollection;
      }
    }

    /// <summary>
    /// Gated on the outputs of the selected input items instead of the inputs. Example: two
    /// selected inputs with 0 and 2 outputs give a list of 2, so the browse entry and the editors
    /// are offered. With no outputs, a single NoOutputItem entry is returned instead of an empty
    /// list.
    /// </summary>
    public ObservableCollection<ExternalEditorItem> OutputExternalEditorItems
    {
      get
      {
        ObservableCollection<ExternalEditorItem> observableCollection = new ObservableCollection<ExternalEditorItem>();
        List<IDopItem> list = new List<IDopItem>();
        foreach (IDopInputItem dopInputItem in Enumerable.ToList<IDopInputItem>(Enumerable.OfType<IDopInputItem>((IEnumerable) Enumerable.Select<ProcessingItemViewModel, IDopItem>((IEnumerable<ProcessingItemViewModel>) this.selectedList, (Func<ProcessingItemViewModel, IDopItem>) (item => item.ProcessingItem.DopItem)))))
          list.AddRange((IEnumerable<IDopItem>) dopInputItem.OutputItems);
        if (Enumerable.Any<IDopItem>((IEnumerable<IDopItem>) list))
        {
          observableCollection.Add(ExternalEditorItem.BrowseItem);
          foreach (ExternalEditor editor in ExternalEditor.Editors)
            observableCollection.Add(new ExternalEditorItem(editor));
        }
        else
          observableCollection.Add(ExternalEditorItem.NoOutputItem);
        return observableCollection;
      }
    }

    public ProcessingServiceViewModel(IProcessingService processingService)
    {
      if (processingService == null)
        throw new NullReferenceException("processingService");
      this.processingService = processingService;
      
      // Start is offered only while the service is Ready.
      startProcessingCommand = new RelayCommand(o => this.processingService.Start(),
        o => this.processingService.Status == ProcessingServiceStatus.Ready);

      // Stop is offered only while processing runs and at least one item is still in Process or
      // Pending status.
      stopProcessingCommand = new RelayCommand(o => this.StopProcessing(),
        o => this.processingService.Status == ProcessingServiceStatus.ProcessInProgress && Enumerable.Any<IProcessingItem>(this.processingService.Items, (Func<IProcessingItem, bool>) (pi =>
        {
          if (pi.Status != ProcessingItemStatus.Process)
            return pi.Status == ProcessingItemStatus.Pending;
          return true;
        })));

      this.FilterCommand = new RelayCommand(new Action<object>(this.OnFilterChanged));
      Action<object> action1 = new Action<object>(this.ShowImageProperties);
      Predicate<object>  predicate1 = o => this.SelectedItem != null;
      this.imagePropertiesCommand = new RelayCommand(action1, predicate1);
      Action<object> action2 = new Action<object>(this.OpenFileInExplorer);
      Predicate<object>  predicate2 = o => this.SelectedItem != null;
      this.openFileInExplorerCommand = new RelayCommand(action2, predicate2);
      Action<object> action3 = new Action<object>(this.OpenInputItemsWith);
      // Enabled when at least one selected item's DopItem is an IDopInputItem, matching
      // InputExternalEditorItems.
      Predicate<object>  predicate3 = o => Enumerable.Any<IDopInputItem>(Enumerable.OfType<IDopInputItem>((IEnumerable) Enumerable.Select<ProcessingItemViewModel, IDopItem>((IEnumerable<ProcessingItemViewModel>) this.selectedList, (Func<ProcessingItemViewModel, IDopItem>) (item => item.ProcessingItem.DopItem))));
      this.openInputItemsWithCommand = new RelayCommand(action3, predicate3);
      Action<object> action4 = new Action<object>(this.OpenOutputItemsWith);
      // Needs a selected input item with at least one output, the same test that gates
      // OutputExternalEditorItems.
      Predicate<object>  predicate4 = o => Enumerable.Any<IDopInputItem>(Enumerable.OfType<IDopInputItem>((IEnumerable) Enumerable.Select<ProcessingItemViewModel, IDopItem>((IEnumerable<ProcessingItemViewModel>) this.selectedList, (Func<ProcessingItemViewModel, IDopItem>) (item => item.ProcessingItem.DopItem))), (Func<IDopInputItem, bool>) (item => Enumerable.Any<IDopOutputItem>((IEnumerable<IDopOutputItem>) item.OutputItems)));
      this.openOutputItemsWithCommand = new RelayCommand(action4, predicate4);
      Action<object> action5 = new Action<object>(this.RemoveItemsFromQueue);
      // Enabled when any selected item is not Processing; RemoveItemsFromQueue applies the same
      // test to each item.
      Predicate<object>  predicate5 = o => Enumerable.Any<ProcessingItemViewModel>((IEnumerable<ProcessingItemViewModel>) this.selectedList, (Func<ProcessingItemViewModel, bool>) (i => i.ProcessingStatus != BatchStatus.Processing));
      this.removeItemsFromQueueCommand = new RelayCommand(action5, predicate5);
      this.processingService.StatusChanged += new StatusChangedEventHandler(this.ProcessingServiceStatusChanged);
      this.processingService.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(this.ItemsCollectionChanged);
      // The statistics view model is created after the subscriptions and wraps the service's own
      // Statistics object.
      this.processingService.EmptyBatchProcess += new EmptyBatchProcessQueueHandler(this.OnEmptyBatchProcess);
      this.statistics = new ProcessingServiceStatisticsViewModel(this.processingService.Statistics);
      // The settings indexer returns object, so the stored value must be a boxed double for this
      // unboxing cast to succeed.
      this.ItemSize = (double) Settings.Default["UserDefaultThumbnailSizeForProcess"];
      // Fills FilterList last, once the service and commands are in place.
      this.LoadFilter();
    }
    
    /// <summary>
    /// Detaches the handlers added for status and item-collection changes; per-item PropertyChanged
    /// handlers are detached only as items leave in ItemsCollectionChanged.
    /// </summary>
    public override void Cleanup()
    {
      this.processingService.StatusChanged -= new StatusChangedEventHandler(this.ProcessingServiceStatusChanged);
      this.processingService.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.ItemsCollectionChanged);
      base.Cleanup();
    }

    /// <summary>
    /// Applies removals before additions and skips items already present, so selectedList holds
    /// each selected item once. A null argument only re-raises the two editor lists. Each item must
    /// be a ProcessingItemViewModel, or the foreach cast throws.
    /// </summary>
    public void OnSelectedItemChanged(object sender, SelectionChangedEventArgs e)
    {
      if (e != null)
      {
        foreach (ProcessingItemViewModel processingItemViewModel in (IEnumerable) e.RemovedItems)
          this.selectedList.Remove(processingItemViewModel);
        foreach (ProcessingItemViewModel processingItemViewModel in (IEnumerable) e.AddedItems)
        {
          if (!this.selectedList.Contains(processingItemViewModel))
            this.selectedList.Add(processingItemViewModel);
        }
      }
      this.RaisePropertyChanged(new Expression<Func<object>>[2]
      {
        (Expression<Func<object>>) (() => this.InputExternalEditorItems),
        (Expression<Func<object>>) (() => this.OutputExternalEditorItems)
      });
    }

    /// <summary>
    /// A parameter that is an IDopItem is shown directly; otherwise SelectedItem's DopItem is used,
    /// and the method returns quietly if any link in that chain is null.
    /// </summary>
    private void ShowImageProperties(object o)
    {
      IDopItem dopItem = o as IDopItem;
      if (dopItem == null)
      {
        if (this.SelectedItem == null || this.SelectedItem.ProcessingItem == null || this.SelectedItem.ProcessingItem.DopItem == null)
          return;
        dopItem = this.SelectedItem.ProcessingItem.DopItem;
      }
      ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IImagePropertyService>().Show(dopItem);
    }

    /// <summary>
    /// A non-empty string parameter is taken as the path; otherwise it is built from SelectedItem's
    /// FullPath and Name.
    /// </summary>
    private void OpenFileInExplorer(object o)
    {
      string path = o as string;
      if (string.IsNullOrEmpty(path))
      {
        if (this.SelectedItem == null)
          return;
        path = Path.Combine(this.SelectedItem.FullPath, this.SelectedItem.Name);
      }
      if (string.IsNullOrEmpty(path))
        return;
      // Explorer's /select switch opens the containing folder with the file highlighted; the
      // quotes keep a path with spaces in one argument.
      ProcessHelper.TryStart("explorer.exe", string.Format("/select,\"{0}\"", (object) path));
    }

    private void OpenInputItemsWith(object o)
    {
      // A parameter that is not an ExternalEditor passes a null editor on to OpenWithParameter.
      ExternalEditor editor = o as ExternalEditor;
      IEnumerable<IDopInputItem> inputItems = Enumerable.ToList<IDopInputItem>(Enumerable.OfType<IDopInputItem>((IEnumerable) Enumerable.Select<ProcessingItemViewModel, IDopItem>((IEnumerable<ProcessingItemViewModel>) this.selectedList, (Func<ProcessingItemViewModel, IDopItem>) (item => item.ProcessingItem.DopItem))));
      OpenWithParameter openWithParameter = new OpenWithParameter(editor, (IEnumerable<IDopItem>) inputItems);
      Misc.OpenWithImages(openWithParameter, true);
    }

    private void OpenOutputItemsWith(object o)
    {
      ExternalEditor editor = o as ExternalEditor;
      // Selected items that are not IDopInputItem are dropped; the outputs of the rest are
      // flattened in selection order before opening.
      IEnumerable<IDopInputItem> inputItems = Enumerable.ToList<IDopInputItem>(Enumerable.OfType<IDopInputItem>((IEnumerable) Enumerable.Select<ProcessingItemViewModel, IDopItem>((IEnumerable<ProcessingItemViewModel>) this.selectedList, (Func<ProcessingItemViewModel, IDopItem>) (item => item.ProcessingItem.DopItem))));
      List<IDopItem> dopItemList = new List<IDopItem>();
      foreach (IDopInputItem dopInputItem in inputItems)
        dopItemList.AddRange((IEnumerable<IDopItem>) dopInputItem.OutputItems);
      OpenWithParameter openWithParameter = new OpenWithParameter(editor, (IEnumerable<IDopItem>) dopItemList);
      Misc.OpenWithImages(openWithParameter, true);
    }

    private void RemoveItemsFromQueue(object o)
    {
      // Works on a copy because the removals may change the selection while the loop runs.
      List<ProcessingItemViewModel> list = new List<ProcessingItemViewModel>((IEnumerable<ProcessingItemViewModel>) this.selectedList);
      foreach (ProcessingItemViewModel processingItemViewModel in list)
      {
        if (processingItemViewModel.ProcessingStatus != BatchStatus.Processing)
          this.processingService.RemoveItemFromQueue(processingItemViewModel.ProcessingItem);
      }
      // Raised at once, although the mirror changes later on the dispatcher;
      // ItemsCollectionChanged raises HasItems again once it does.
      this.RaisePropertyChanged(new Expression<Func<object>>[1]
      {
        (Expression<Func<object>>) (() => this.HasItems)
      });
    }

    /// <summary>
    /// The status argument is ignored, since IsStarted reads the service's status directly.
    /// </summary>
    private void ProcessingServiceStatusChanged(IProcessingService service, ProcessingServiceStatus status)
    {
      this.RaisePropertyChanged(new Expression<Func<object>>[1]
      {
        (Expression<Func<object>>) (() => this.IsStarted)
      });
    }

    /// <summary>
    /// The service may raise this off the UI thread, so the work is posted asynchronously to the
    /// dispatcher, and the lock keeps it apart from StopProcessing and HasItems.
    /// </summary>
    private void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      DispatcherHelper.DispatchAsync((Action) (() =>
      {
        lock (this.items)
        {
          switch (e.Action)
          {
            case NotifyCollectionChangedAction.Add:
              foreach (IProcessingItem model in (IEnumerable) e.NewItems)
              {
            ProcessingItemViewModel itemViewModel = new ProcessingItemViewModel(model);
            // The subscription lets ProcessingStatus changes reach RefreshCollectionView.
            itemViewModel.PropertyChanged += new PropertyChangedEventHandler(this.ProcessingItemViewModelPropertyChanged);
            this.items.Add(itemViewModel);
              }
              break;
            case NotifyCollectionChangedAction.Remove:
              foreach (IProcessingItem removedItem in (IEnumerable) e.OldItems)
              {
            // The wrapper is matched by reference through GetProcessingItem; First throws if no
            // view model wraps the removed item.
            ProcessingItemViewModel first = Enumerable.First<ProcessingItemViewModel>((IEnumerable<ProcessingItemViewModel>) this.items, (Func<ProcessingItemViewModel, bool>) (processingItemViewModel => processingItemViewModel.GetProcessingItem() == removedItem));
            first.PropertyChanged -= new PropertyChangedEventHandler(this.ProcessingItemViewModelPropertyChanged);
            this.items.Remove(first);
            // Only items that ended Completed or Warning are reported to the statistics as removed
            // processed items.
            if (first.ProcessingStatus == BatchStatus.Completed || first.ProcessingStatus == BatchStatus.Warning)
              this.statistics.RemoveProcessedItem(first.ProcessingItem);
              }
              break;
            case NotifyCollectionChangedAction.Reset:
              // A reset rebuilds the mirror from the service's current Items.
              this.items.Clear();
              foreach (IProcessingItem processingItem in (IEnumerable) this.processingService.Items)
                this.items.Add(new ProcessingItemViewModel(processingItem));
              break;
          }
        }
        // Raised after the lock is released, still on the dispatcher.
        this.RaisePropertyChanged(new Expression<Func<object>>[1]
        {
          (Expression<Func<object>>) (() => this.HasItems)
        });
      }), DispatcherPriority.Normal);
    }

    /// <summary>
    /// An item is hidden as soon as any unchecked filter matches it; checked entries and the
    /// null-filter entry never hide anything. Example: with every filter checked every item shows,
    /// and unchecking one whose Filter returns true for an item hides that item. Objects other than
    /// ProcessingItemViewModel are always accepted.
    /// </summary>
    public void CollectionViewSourceFilter(object sender, FilterEventArgs e)
    {
      bool accepted = true;
      ProcessingItemViewModel processingItemViewModel = e.Item as ProcessingItemViewModel;
      if (processingItemViewModel != null)
      {
        foreach (ProcessingItemFilterViewModel itemFilterViewModel in this.FilterList)
        {
          if (itemFilterViewModel.Filter != null && !itemFilterViewModel.IsChecked && itemFilterViewModel.Filter.Filter((object) processingItemViewModel))
          {
            accepted = false;
            break;
          }
        }
      }
      e.Accepted = accepted;
    }
    
    private void LoadFilter()
    {
      // Modules come from the service locator as lazy instances and are sorted by their metadata
      // Order; reading Value creates each filter.
      IEnumerable<Lazy<IProcessingItemFilter, IDopItemFilterMetadata>> source = Enumerable.OrderBy<Lazy<IProcessingItemFilter, IDopItemFilterMetadata>, int>(ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetLazyModules<IProcessingItemFilter, IDopItemFilterMetadata>((string) null), (Func<Lazy<IProcessingItemFilter, IDopItemFilterMetadata>, int>) (filter => filter.Metadata.Order));
      foreach (Lazy<IProcessingItemFilter, IDopItemFilterMetadata> lazy in source)
      {
        ProcessingItemFilterViewModel itemFilterViewModel = new ProcessingItemFilterViewModel(lazy.Value);
        // Each filter starts checked according to its own Enabled default.
        itemFilterViewModel.IsChecked = itemFilterViewModel.Filter.Enabled;
        this.filterList.Add(itemFilterViewModel);
      }
      // Places the null-filter entry before the last filter: filters A, B, C become A, B, null, C.
      // At least one module must load, since the index Count - 1 must not be negative.
      this.filterList.Insert(this.filterList.Count - 1, new ProcessingItemFilterViewModel((IProcessingItemFilter) null));
    }

    /// <summary>
    /// Null or empty parameters do nothing; "ResetFilter" restores every real filter's checked
    /// state to its Enabled default and then raises FilterChanged, and any other string raises
    /// FilterChanged alone.
    /// </summary>
    private void OnFilterChanged(object parameter)
    {
      string a = parameter as string;
      if (string.IsNullOrEmpty(a))
        return;
      if (a == "ResetFilter")
      {
        foreach (ProcessingItemFilterViewModel itemFilterViewModel in (Collection<ProcessingItemFilterViewModel>) this.FilterList)
        {
          if (itemFilterViewModel.Filter != null)
            itemFilterViewModel.IsChecked = itemFilterViewModel.Filter.Enabled;
        }
      }
      if (this.FilterChanged == null)
        return;
      this.FilterChanged((object) this, new EventArgs());
    }

    private void ProcessingItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only ProcessingStatus changes refresh the view, and only when someone listens.
      if (this.RefreshCollectionView == null || !(e.PropertyName == "ProcessingStatus"))
        return;
      this.RefreshCollectionView(sender, new EventArgs());
    }

    public bool IsStarted
    {
      get
      {
        // True in every status other than Ready, so it reads false only when a start is possible.
        return this.processingService.Status != ProcessingServiceStatus.Ready;
      }
    }

    public ICommand ImagePropertiesCommand
    {
      get
      {
        return this.imagePropertiesCommand;
      }
    }

    public ICommand OpenFileInExplorerCommand
    {
      get
      {
        return this.openFileInExplorerCommand;
      }
    }

    public ICommand OpenInputItemsWithCommand
    {
      get
      {
        return this.openInputItemsWithCommand;
      }
    }

    public ICommand OpenOutputItemsWithCommand
    {
      get
      {
        return this.openOutputItemsWithCommand;
      }
    }

    public ICommand RemoveItemsFromQueueCommand
    {
      get
      {
        return this.removeItemsFromQueueCommand;
      }
    }

    public ICommand StartProcessingCommand
    {
      get
      {
        return this.startProcessingCommand;
      }
    }

    public ICommand StopProcessingCommand
    {
      get
      {
        return this.stopProcessingCommand;
      }
    }

    public double ItemSize
    {
      get
      {
        return this.itemSize;
      }
      set
      {
        this.itemSize = value;
        this.RaisePropertyChanged(new Expression<Func<object>>[1]
        {
          (Expression<Func<object>>) (() => this.ItemSize)
        });
      }
    }

    public bool HasItems
    {
      get
      {
        bool hasItems;
        // Locks the mirror because ItemsCollectionChanged changes it under the same lock.
        lock (this.items)
          hasItems = Enumerable.Any<ProcessingItemViewModel>((IEnumerable<ProcessingItemViewModel>) this.Items);
        return hasItems;
      }
    }

    public ObservableCollection<ProcessingItemViewModel> Items
    {
      get
      {
        return this.items;
      }
    }

    /// <summary>
    /// Raises no change notification; the command predicates read it whenever CanExecute is
    /// queried.
    /// </summary>
    public ProcessingItemViewModel SelectedItem { get; set; }

    public ProcessingServiceStatisticsViewModel Statistics
    {
      get
      {
        return this.statistics;
      }
    }

    public ObservableCollection<ProcessingItemFilterViewModel> FilterList
    {
      get
      {
        return this.filterList;
      }
    }

    public ICommand FilterCommand { get; private set; }

    /// <summary>
    /// Set by StopProcessing and cleared by OnEmptyBatchProcess.
    /// </summary>
    protected bool StoppedByUser { get; set; }

    /// <summary>
    /// Raised by OnFilterChanged so the view can re-run CollectionViewSourceFilter.
    /// </summary>
    public event EventHandler FilterChanged;
  }
}
