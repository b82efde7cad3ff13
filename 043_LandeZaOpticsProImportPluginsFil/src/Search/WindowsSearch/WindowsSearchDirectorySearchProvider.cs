/*
 * Turns a user's search text into a folder query over the Windows Search system index. A search
 * manager from the injected provider yields the index's connection string. The database factory
 * supplies a connection, which is opened here, and a command carrying the SQL. Both are handed to
 * a WindowsSearchDirectorySearchQuery, which then owns them. The failure paths return null and log
 * rather than returning a partial query. It also reports whether the service can be reached and
 * which user hints to show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics.CodeAnalysis;

using Solvanex.Search;
using Solvanex.Search.Interfaces;

using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;

using Microsoft.Search.Interop;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
  [PartCreationPolicy(CreationPolicy.Shared), ExportModuleType("WindowsSearchDirectorySearchProvider", typeof(ISearchProvider))]
  internal class WindowsSearchDirectorySearchProvider : ISearchProvider, ISharedModule
  {
    private readonly DbProviderFactory databaseProviderFactory;

    private readonly ISearchManagerProvider searchManagerProvider;

    [ImportingConstructor, ExcludeFromCodeCoverage]
    internal WindowsSearchDirectorySearchProvider(ISearchManagerProvider searchManagerProvider)
      : this(OleDbFactory.Instance, searchManagerProvider)
    {
    }

    internal WindowsSearchDirectorySearchProvider([NotNull] DbProviderFactory databaseProviderFactory, [NotNull] ISearchManagerProvider searchManagerProvider)
    {
      this.databaseProviderFactory = databaseProviderFactory;
      this.searchManagerProvider = searchManagerProvider;
    }

    public bool IsAvailable
    {
      get
      {
        // Each call asks the provider again, which for SearchManagerProvider creates a new COM
        // object, so availability is checked afresh rather than cached.
        return searchManagerProvider.GetSearchManager() != null;
      }
    }

    public ISearchQuery BuildQuery(string searchString)
    {
      // Null, empty or whitespace-only input yields no query at all.
      if (string.IsNullOrWhiteSpace(searchString))
      {
        Log.Helper.Search().Debug("Searching for an empty string");
        return null;
      }

      var searchManager = searchManagerProvider.GetSearchManager();
      if (searchManager == null)
      {
        Log.Helper.Search().Error("Could not find a search manager");
        return null;
      }

      var connectionString = GetConnectionString(searchManager);
      if (string.IsNullOrEmpty(connectionString))
      {
        return null;
      }

      IDbConnection connection = databaseProviderFactory.CreateConnection();
      if (connection == null)
      {
        Log.Helper.Search().Error("Cannot obtain a database connection for the Windows Search service");
        return null;
      }

      // The connection is opened before the command exists, so the command-failure path below has
      // to dispose it. On success, the query's Dispose closes it.
      connection.ConnectionString = connectionString;
      connection.Open();

      IDbCommand command = databaseProviderFactory.CreateCommand();
      if (command == null)
      {
        connection.Dispose();
        Log.Helper.Search().Error("Cannot obtain a database command for the Windows Search service with the connection string: {0}", connectionString);
        return null;
      }

      command.Connection = connection;
      // Double quotes are stripped because the term sits inside a quoted CONTAINS phrase, and
      // single quotes are doubled for the SQL literal. For example, it's "new" becomes it''s new.
      var escapedSearchString = searchString.Replace("\"", string.Empty).Replace("'", "''");
      // The trailing asterisk makes CONTAINS a prefix match on the file name, limited to items
      // whose kind is folder. The column order here must match IndexColumns in the query class.
      command.CommandText = String.Format("SELECT System.ItemNameDisplay, System.ItemPathDisplay, System.ItemUrl, System.ItemType FROM SystemIndex WHERE System.KindText = 'folder' AND CONTAINS(System.FileName, '\"{0}*\"')", escapedSearchString);

      // The original, unescaped text goes to the query, which rechecks each name against it.
      return new WindowsSearchDirectorySearchQuery(searchString, command);
    }

    public IEnumerable<ISearchUserHint> GetUserHints()
    {
      // The list may hold none, one or both hints: the disabled-service hint when no search
      // manager can be created, and the indexing-options hint while its settings flag is set.
      var hints = new List<ISearchUserHint>();

      if (!IsAvailable)
      {
        hints.Add(new DisabledWindowsSearchUserHint());
      }

      if (Properties.Settings.Default.ShowWindowsServiceIndexingOptionsExplanationMessage)
      {
        hints.Add(new OpenWindowsSearchIndexingOptionsUserHint());
      }

      return hints.ToArray();
    }

    private string GetConnectionString(ISearchManager searchManager)
    {
      try
      {
        // Any exception from the catalog lookup is logged and becomes null, which BuildQuery
        // treats as no query.
        return searchManager.GetCatalog("SystemIndex").GetQueryHelper().ConnectionString;
      }
      catch (Exception ex)
      {
        Log.Helper.Search().Error(ex, "Could not build a connection string");
        return null;
      }
    }
  }
}
