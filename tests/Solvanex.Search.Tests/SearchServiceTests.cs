using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PelveNex.Extensibility;
using Solvanex.Search.Interfaces;
using Xunit;

namespace Solvanex.Search.Tests
{
    public class Folder : ISearchResultItem
    {
        public Folder(string id) { Id = id; Name = id.Substring(id.LastIndexOf('\\') + 1); }
        public string Id { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>Yields the folders whose name holds the query, one by one, until cancelled.</summary>
    public class FolderQuery : ISearchQuery, IDisposable
    {
        public static readonly List<FolderQuery> Disposed = new List<FolderQuery>();
        private readonly IEnumerable<string> folders;
        private readonly string query;

        public FolderQuery(IEnumerable<string> folders, string query) { this.folders = folders; this.query = query; }

        public IEnumerable<ISearchResultItem> Execute(CancellationToken cancellationToken)
        {
            foreach (var folder in folders.Where(x => x.Substring(x.LastIndexOf('\\') + 1).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    yield break;
                }

                yield return new Folder(folder);
            }
        }

        public void Dispose() { lock (Disposed) { Disposed.Add(this); } }
    }

    /// <summary>Stands for the catalogue provider (043): folders the catalogue knows.</summary>
    public class CatalogueProvider : ISearchProvider
    {
        public bool IsAvailable { get { return true; } }
        public ISearchQuery BuildQuery(string query) { return new FolderQuery(new[] { @"C:\Photos\Holidays 2019", @"C:\Photos\Work", @"D:\Holiday prints" }, query); }
        public IEnumerable<ISearchUserHint> GetUserHints() { return Enumerable.Empty<ISearchUserHint>(); }
    }

    /// <summary>Stands for a second index that knows one of the same folders, spelt in another case.</summary>
    public class IndexProvider : ISearchProvider
    {
        public bool IsAvailable { get { return true; } }
        public ISearchQuery BuildQuery(string query) { return new FolderQuery(new[] { @"c:\photos\HOLIDAYS 2019", @"E:\Old holidays" }, query); }
        public IEnumerable<ISearchUserHint> GetUserHints() { return new ISearchUserHint[] { null }; }
    }

    public class Hint : ISearchUserHint
    {
        public bool AutoHide { get { return false; } }
        public bool CanBeHidden { get { return true; } }
        public string CommandMessage { get { return "Enable"; } }
        public string Message { get { return "The index is off"; } }
        public int Order { get { return 1; } }
        public void Hide() { }
        public bool Execute() { return true; }
    }

    /// <summary>Stands for the Windows Search provider on a host without the index: unavailable, with a hint.</summary>
    public class OfflineProvider : ISearchProvider
    {
        public bool IsAvailable { get { return false; } }
        public ISearchQuery BuildQuery(string query) { throw new InvalidOperationException("not available"); }
        public IEnumerable<ISearchUserHint> GetUserHints() { return new[] { new Hint() }; }
    }

    public class SearchServiceTests : IDisposable
    {
        private readonly ISearchService service;

        public SearchServiceTests()
        {
            // As the programs join modules: the part's assembly by file, the providers by type.
            Assert.True(ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ISearchService).Assembly.Location));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(CatalogueProvider));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(IndexProvider));
            ServiceLocatorInitializer.Registry.RegisterType(typeof(OfflineProvider));
            ServiceLocatorInitializer.Initialize();
            service = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<ISearchService>();
            lock (FolderQuery.Disposed) { FolderQuery.Disposed.Clear(); }
        }

        public void Dispose()
        {
            Assert.True(ServiceLocatorInitializer.UnInitialize());
        }

        [Fact]
        public void SearchMergesAvailableProvidersIgnoringCaseAndDisposesTheirQueries()
        {
            ISearchResult result = service.Search("holi");

            var names = result.GetItems(CancellationToken.None).Select(x => x.Id).ToList();

            // Providers' items in provider order (catalogue first here), a folder known twice only
            // once; the unavailable provider is not asked for a query.
            var expected = new[] { @"C:\Photos\Holidays 2019", @"D:\Holiday prints", @"E:\Old holidays" };
            Assert.Equal(expected, names);
            Assert.Equal(2, FolderQuery.Disposed.Count);
            // Hints come from every provider, available or not; null hints are dropped.
            Assert.Equal("The index is off", Assert.Single(result.UserHints).Message);
        }

        [Fact]
        public void SupersededSearchStopsAtTheCancelAndDisposesItsQueries()
        {
            var first = new CancellationTokenSource();
            var seen = new List<ISearchResultItem>();
            foreach (var item in service.Search("holi").GetItems(first.Token))
            {
                seen.Add(item);
                // A new query was typed: the view model cancels the running search.
                first.Cancel();
            }

            Assert.Single(seen);
            Assert.Equal(2, FolderQuery.Disposed.Count);
            Assert.Equal(new[] { "Work" }, service.Search("wor").GetItems(new CancellationTokenSource().Token).Select(x => x.Name));
        }
    }
}
