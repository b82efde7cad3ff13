/*
 * Runs searches as the user types and keeps an observable result list in step with each answer.
 * Setting a query of three or more characters cancels any running search and starts a background
 * task; edits that shorten the query below that length cancel and clear instead. The task waits on
 * a shared event so only one search body runs at a time. It turns each raw hit into an item view
 * model through the first factory that accepts it, and pushes adds, removes and flag changes
 * through the dispatcher helper in batches. After each run it picks the lowest-ordered user hint
 * and raises SearchFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Solvanex.Search.Interfaces;
using LandeZa.OpticsPro.DopCommon.Comparers;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Command;
using PostSharp.Patterns.Contracts;
using Solvanex.Search;

namespace LandeZa.OpticsPro.ImportPlugins.Search.ViewModels
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SearchViewModel : ViewModelBase, ISearchViewModel
    {
        /// <summary>
        /// Queries shorter than this do not start a search from the setter.
        /// </summary>
        public const int RealTimeSearchMinCharacters = 3;
        /// <summary>
        /// New items are flushed to Results in groups of this size. For 12 new items, two batches
        /// of 5 go out during the loop and the last 2 after it.
        /// </summary>
        private const int BulkActionTriggerItems = 5;
        /// <summary>
        /// Created in the set state, so the first search passes straight through. Each search body
        /// resets the event on entry and sets it in finally, which runs overlapping tasks one after
        /// another.
        /// </summary>
        private readonly ManualResetEventSlim isSearchingEvent;
        private readonly ISearchService searchService;
        private readonly IEnumerable<ISearchResultItemViewModelFactory> searchResultItemViewModelFactories;
        private readonly IDispatcherHelper dispatcherHelper;
        private ISearchResultItemViewModel selectedResult;
        private SearchUserHintViewModel userHintViewModel;
        /// <summary>
        /// Holds the source for the latest search only; starting a new search cancels the previous
        /// one through it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private string searchQueryString;
        private bool showNoResultMessage;
        private bool showSearchMarquee;

        [ImportingConstructor]
        internal SearchViewModel(ISearchService searchService,
            [ImportMany] IEnumerable<ISearchResultItemViewModelFactory> searchResultItemViewModelFactories)
            : this(searchService, searchResultItemViewModelFactories, DispatcherHelper.Instance)
        {
        }

        internal SearchViewModel([NotNull] ISearchService searchService,
            [NotNull] IEnumerable<ISearchResultItemViewModelFactory> searchResultItemViewModelFactories,
            [NotNull] IDispatcherHelper dispatcherHelper)
        {
            this.searchService = searchService;
            this.searchResultItemViewModelFactories = searchResultItemViewModelFactories;
            this.dispatcherHelper = dispatcherHelper;
            isSearchingEvent = new ManualResetEventSlim(true);
            // Starts empty rather than null because the setter compares the new length with the
            // old one.
            searchQueryString = String.Empty;

            Results = new ObservableCollection<ISearchResultItemViewModel>();

            SearchCommand = new RelayCommand(SearchCommandExecute, SearchCommandCanExecute);
            // Reset shares the search guard, so it is disabled while the query is empty.
            ResetSearchCommand = new RelayCommand(ResetSearch, SearchCommandCanExecute);
            GoToListCommand = new RelayCommand(GoToListCommandExecute, GoToListCommandCanExecute);

            // Natural ordering by Name, ascending. The view installs this comparer as the
            // CustomSort of its result view.
            Sorter = new NaturalSortComparer<ISearchResultItemViewModel>(x => x.Name, ListSortDirection.Ascending);
        }

        public event Action SearchFinished;

        public IComparer Sorter { get; private set; }

        public string SearchQueryString
        {
            get { return searchQueryString; }
            set
            {
                // Only a shrinking query clears results. Going from "abc" to "ab" gives length 2,
                // which is under 3 and shorter than before, so the search is cancelled and results
                // are cleared. Typing "a" then "ab" from empty neither searches nor clears. The
                // value's Length is read here, so assigning null throws.
                bool shouldResetResults = value.Length < searchQueryString.Length;

                searchQueryString = value;
                if (searchQueryString.Length >= RealTimeSearchMinCharacters)
                {
                    // Each keystroke at three or more characters restarts the search and cancels
                    // the one in flight.
                    SearchCommandExecute();
                }
                else if (shouldResetResults)
                {
                    CancelSearchAndClearResults();
                }

                RaisePropertyChanged(() => SearchQueryString);
            }
        }

        public ObservableCollection<ISearchResultItemViewModel> Results { get; private set; }

        public ISearchResultItemViewModel SelectedResult
        {
            get { return selectedResult; }
            set
            {
                if (selectedResult != value)
                {
                    selectedResult = value;
                    RaisePropertyChanged(() => SelectedResult);
                }
            }
        }

        public bool ShowNoResultMessage
        {
            get { return showNoResultMessage; }
            private set
            {
                showNoResultMessage = value;
                RaisePropertyChanged(() => ShowNoResultMessage);
            }
        }

        public bool ShowSearchMarquee
        {
            get { return showSearchMarquee; }
            private set
            {
                showSearchMarquee = value;
                RaisePropertyChanged(() => ShowSearchMarquee);
            }
        }

        public RelayCommand GoToListCommand { get; private set; }

        public RelayCommand SearchCommand { get; private set; }

        public RelayCommand ResetSearchCommand { get; private set; }

        public SearchUserHintViewModel UserHint
        {
            get { return userHintViewModel; }
            private set
            {
                if (userHintViewModel != value)
                {
                    userHintViewModel = value;
                    RaisePropertyChanged(() => UserHint);
                }
            }
        }

        private bool SearchCommandCanExecute()
        {
            return !String.IsNullOrEmpty(SearchQueryString);
        }

        private void SearchCommandExecute()
        {
            CancelSearch();

            // The token is passed both as state and as the task's token. If it is cancelled before
            // the task starts, the body never runs.
            cancellationTokenSource = new CancellationTokenSource();
            Task.Factory.StartNew(SearchCommandExecuteAsync, cancellationTokenSource.Token, cancellationTokenSource.Token);
        }

        private void SearchCommandExecuteAsync(object state)
        {
            // The lock makes Wait and Reset a single step, so two waiting tasks cannot both see
            // the event set and run together. The next waiter proceeds when finally calls Set.
            lock (isSearchingEvent)
            {
                isSearchingEvent.Wait();
                isSearchingEvent.Reset();
            }
            var cancellationToken = (CancellationToken)state;

            try
            {
                // A search that was superseded while waiting its turn stops here; finally still
                // hides the marquee and sets the event.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                dispatcherHelper.DispatchSync(() => { ShowSearchMarquee = true; }, DispatcherPriority.Normal);
                var existingResultItems = new List<ISearchResultItemViewModel>();
                var newResultItems = new List<ISearchResultItemViewModel>();
                // The query is read again at this point, so the task searches the current text,
                // which may differ from the text that started it.
                ISearchResult result = searchService.Search(SearchQueryString);

                if (result != null)
                {
                    // GetItems receives the token so enumeration can stop early when a newer
                    // search cancels this one.
                    foreach (var searchResultItem in result.GetItems(cancellationToken))
                    {
                        ISearchResultItemViewModel itemToAdd = CreateSearchResultItemViewModel(searchResultItem);
                        if (itemToAdd != null)
                        {
                            // Every matched item is recorded, new or not, so that anything in
                            // Results not found this time can be removed after the loop.
                            existingResultItems.Add(itemToAdd);

                            // An item that Results already contains, by Equals, is not added a
                            // second time.
                            if (!Results.Contains(itemToAdd))
                            {
                                newResultItems.Add(itemToAdd);

                                if (newResultItems.Count == BulkActionTriggerItems)
                                {
                                    DispatchExecuteBulkAction(Results.Add, newResultItems, cancellationToken);
                                    UpdateShowNoResultMessage(cancellationToken);
                                    newResultItems = new List<ISearchResultItemViewModel>();
                                }
                            }
                        }
                    }
                    Log.Helper.Search().Debug("Found {0} search results", newResultItems.Count);

                    // Flushes the last partial batch, which may be empty.
                    DispatchExecuteBulkAction(Results.Add, newResultItems, cancellationToken);
                    // Removal runs only after all adds, and takes whatever is in Results but was
                    // not matched this run.
                    DispatchExecuteBulkAction(x => Results.Remove(x), Results.Except(existingResultItems), cancellationToken);

                    UpdateShowNoResultMessage(cancellationToken);

                    if (result.UserHints != null && result.UserHints.Any())
                    {
                        // The lowest Order wins: given hints with orders 3 and 1, the one with 1
                        // is chosen. A hint with the same Order as the one shown is not replaced,
                        // so a hint the user closed stays collapsed.
                        var nextHint = result.UserHints.OrderBy(x => x.Order).First();
                        if (UserHint == null || UserHint.Order != nextHint.Order)
                        {
                            UserHint = new SearchUserHintViewModel(nextHint);
                        }
                    }
                }
                else
                {
                    Log.Helper.Search().Debug("Search results was null");
                }
            }
            catch (Exception ex)
            {
                // Failures from the search service or the factories are logged and not rethrown,
                // so only this search ends.
                Log.Helper.Search().Error(ex, "SearchCommandExecuteAsync failed");
            }
            finally
            {
                // The marquee is hidden before the event is set, and SearchFinished is raised
                // last. This happens for finished, cancelled and failed runs alike.
                dispatcherHelper.DispatchSync(() => { ShowSearchMarquee = false; }, DispatcherPriority.Normal);
                isSearchingEvent.Set();
                RaiseSearchFinished();
            }
        }

        private ISearchResultItemViewModel CreateSearchResultItemViewModel(ISearchResultItem searchResultItem)
        {
            // Factories are tried in order and the first non-null result wins; later factories are
            // not called for that item. Returns null when no factory accepts the item, and the
            // caller skips it.
            return searchResultItemViewModelFactories
                .Select(x => x.Create(searchResultItem))
                .FirstOrDefault(x => x != null);
        }

        private void ResetSearch()
        {
            // If the query was already empty, the setter sees no shrink and clears nothing, so the
            // explicit clear below is still needed.
            SearchQueryString = String.Empty;
            CancelSearchAndClearResults();
            RaisePropertyChanged(() => SearchQueryString);
        }

        private void GoToListCommandExecute()
        {
            if (SelectedResult != null)
            {
                SelectedResult.Select();
            }
        }

        private bool GoToListCommandCanExecute()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Also drops the user hint and the no-result message, so an empty query shows a blank
        /// panel.
        /// </summary>
        private void CancelSearchAndClearResults()
        {
            CancelSearch();
            Results.Clear();
            ShowNoResultMessage = false;
            UserHint = null;
        }

        private void CancelSearch()
        {
            // Before the first search there is no source, so there is nothing to cancel.
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }
        }

        private void DispatchExecuteBulkAction<T>(Action<T> action, IEnumerable<T> items, CancellationToken cancellationToken)
        {
            // The cancellation check runs inside the dispatched action, so a batch queued by a
            // search that was superseded in the meantime is dropped without touching Results.
            dispatcherHelper.DispatchSync<IEnumerable<T>>(x =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // ToArray copies the items first. The removal path needs this because its source
                // is a lazy Except over Results itself, and Results must not change while it is
                // being enumerated.
                foreach (T item in x.ToArray())
                {
                    action(item);
                }
            }, items, DispatcherPriority.Normal);
        }

        private void UpdateShowNoResultMessage(CancellationToken cancellationToken)
        {
            // Results is checked before dispatching, and a dispatch happens only when the flag
            // would change. For example, the first batch of 5 sets the flag to false once, and
            // later calls dispatch nothing.
            var hasNoResults = !Results.Any();
            if (ShowNoResultMessage != hasNoResults)
            {
                dispatcherHelper.DispatchSync(() =>
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    ShowNoResultMessage = hasNoResults;

                }, DispatcherPriority.Normal);
            }
        }

        private void RaiseSearchFinished()
        {
            // Copies the delegate to a local so that a handler removed between the check and the
            // call cannot cause a call on null.
            Action handler = SearchFinished;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
