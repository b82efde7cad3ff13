/*
 * Creates a new Windows Search COM manager on each call. If creation throws a COMException, the
 * error is logged and null is returned. Callers treat null as the service being unavailable.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.Search;

using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;

using JetBrains.Annotations;

using Microsoft.Search.Interop;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  [UsedImplicitly]
  internal class SearchManagerProvider : ISearchManagerProvider, ISharedModule
  {
    [ExcludeFromCodeCoverage]
    public ISearchManager GetSearchManager()
    {
      try
      {
        return new CSearchManagerClass();
      }
      catch (COMException ex)
      {
        Log.Helper.FSImportPlugin().Error(ex, "Unable to use WindowsSearch service.");
        // Returning null instead of rethrowing lets IsAvailable and BuildQuery in the search
        // provider fall back without an exception.
        return null;
      }
    }
  }
}
