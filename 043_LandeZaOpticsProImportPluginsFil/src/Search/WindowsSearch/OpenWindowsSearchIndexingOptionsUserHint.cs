/*
 * A search hint that invites the user to open the Windows Search indexing options. Executing it
 * starts a process named by resources through the process helper. Hiding it clears a settings flag
 * and saves it. The parameterless constructor is the composition entry and passes the shared
 * process helper and the default settings to the two-argument one, which can also be given other
 * instances. The hint never hides itself, but the user may dismiss it.
 */
using System.ComponentModel.Composition;

using Solvanex.Search.Interfaces;

using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;
using LandeZa.OpticsPro.Interfaces.Helpers;

using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch
{
  [PartCreationPolicy(CreationPolicy.Shared), ExportModuleType("IndexingOptionsUserHint", typeof(ISearchUserHint))]
  internal class OpenWindowsSearchIndexingOptionsUserHint : ISearchUserHint, ISharedModule
  {
    private readonly IProcessHelper processHelper;

    private readonly Settings settings;

    [ImportingConstructor]
    public OpenWindowsSearchIndexingOptionsUserHint()
      : this(ProcessHelper.Instance, Settings.Default)
    {
    }

    public OpenWindowsSearchIndexingOptionsUserHint([NotNull] IProcessHelper processHelper, [NotNull] Settings settings)
    {
      this.processHelper = processHelper;
      this.settings = settings;
    }

    public bool AutoHide
    {
      get
      {
        return false;
      }
    }

    public bool CanBeHidden
    {
      get
      {
        return true;
      }
    }

    public string CommandMessage
    {
      get
      {
        return Resources.OpenWindowsSearchIndexingOptionsCommandMessage;
      }
    }

    public string Message
    {
      get
      {
        return Resources.OpenWindowsSearchIndexingOptionsExplanationMessage;
      }
    }

    public int Order
    {
      get
      {
        return 20;
      }
    }

    public void Hide()
    {
      // Saving makes the dismissal persist. With the default settings, GetUserHints in the
      // directory search provider reads this same flag before adding a new instance of this hint.
      settings.ShowWindowsServiceIndexingOptionsExplanationMessage = false;
      settings.Save();
    }

    public bool Execute()
    {
      // The result of TryStart is passed back unchanged as the hint's execution result.
      return processHelper.TryStart(Resources.OpenWindowsSearchIndexingCommand, Resources.OpenWindowsSearchIndexingArguments);
    }
  }
}
