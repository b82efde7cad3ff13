/*
 * Runs a prepared Windows Search command lazily and turns its rows into directory result items.
 * Execute is an iterator, so the reader opens only when enumeration starts and is closed when
 * enumeration finishes or is abandoned. Rows whose type is not Directory, or whose name does not
 * contain the search string when diacritics and case are ignored, are logged and skipped. The
 * query owns the command and its connection, and Dispose releases both; enumerating Execute
 * afterwards throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading;

using Solvanex.Search;
using Solvanex.Search.Interfaces;

using LandeZa.OpticsPro.Database.Functions;

using PelveNex.Logger.Extension;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
  internal class WindowsSearchDirectorySearchQuery : ISearchQuery
  {
    /// <summary>
    /// Positions follow the SELECT column order built by the directory search provider.
    /// </summary>
    private enum IndexColumns
    {
      FolderName = 0,

      FolderDisplayName = 1,

      FolderRealPath = 2,

      ItemType = 3
    }

    private readonly string searchString;

    private readonly IDbCommand command;

    private bool isDisposed;

    public WindowsSearchDirectorySearchQuery([Required] string searchString, [NotNull] IDbCommand command)
    {
      this.searchString = searchString;
      this.command = command;
    }

    public IEnumerable<ISearchResultItem> Execute(CancellationToken cancellationToken)
    {
      if (isDisposed)
      {
        Log.Helper.Search().Error("WindowsSearchDirectorySearchQuery has been disposed");
        throw new ObjectDisposedException("WindowsSearchDirectorySearchQuery");
      }

      IDataReader reader;
      try
      {
        // A DbException ends the enumeration with no items instead of propagating.
        reader = command.ExecuteReader();
      }
      catch (DbException ex)
      {
        Log.Helper.Search().Warn(ex, "Unable to search term '{0}'", searchString);
        yield break;
      }

      using (reader)
      {
        // Cancellation is checked before each row, so a cancelled token just ends the results
        // without throwing.
        while (!cancellationToken.IsCancellationRequested && reader.Read())
        {
          var name = reader.GetString((int)IndexColumns.FolderName);
          var displayPath = reader.GetString((int)IndexColumns.FolderDisplayName);
          // Any run of trailing separators is collapsed into exactly one before NormalizePath
          // removes it again.
          var path = reader.GetString((int)IndexColumns.FolderRealPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
          var type = reader.GetString((int)IndexColumns.ItemType);
          if (type != "Directory")
          {
            Log.Helper.Search().Debug("Not a directory search result: name={0}, displayPath={1}, type={2}", name, displayPath, type);
            continue;
          }

          path = NormalizePath(path);
          if (SQLiteFunctions.DiacriticsAndCaseInsensitiveContains(name, searchString))
          {
            yield return new WindowsSearchDirectorySearchResultItem(name, displayPath, path);
          }
          else
          {
            Log.Helper.Search().Debug("Non matching search result: name={0}, displayPath={1}, path={2}", name, displayPath, path);
          }
        }
      }
    }

    public void Dispose()
    {
      // A second Dispose throws rather than being ignored.
      if (isDisposed)
      {
        throw new ObjectDisposedException("WindowsSearchDirectorySearchQuery");
      }

      isDisposed = true;
      // The connection is read before the command is disposed so that it can still be disposed
      // afterwards.
      var connection = command.Connection;
      command.Dispose();
      if (connection != null)
      {
        connection.Dispose();
      }
    }

    private string NormalizePath(string path)
    {
      // The value is parsed as a URI to take its local path, made absolute, and stripped of
      // trailing separators of either kind. For example, C:\Data\ ends as C:\Data.
      return Path.GetFullPath(new Uri(path).LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }
  }
}
