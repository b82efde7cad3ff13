/*
 * Handles command-line starts in "lightroom" mode. It loads the given files as an external
 * selection, switches to the Import tab and makes the Lightroom export the last used embedded
 * export. It is a shared MEF part, and its only state is the five collaborators passed to the
 * importing constructor. CanLaunch decides whether Launch applies, and Launch logs every exception
 * instead of letting it reach the caller.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Service
{
	using System;
	using System.ComponentModel.Composition;
	using System.Linq;
	using LandeZa.OpticsPro.Export.Lightroom.Utils;
	using LandeZa.OpticsPro.Interfaces;
	using LandeZa.OpticsPro.Interfaces.CommandLine;
	using LandeZa.OpticsPro.Interfaces.ImportPlugin;
	using LandeZa.OpticsPro.Interfaces.MainWindow;
	using Solvanex.UI.Commands;
	using LandeZa.OpticsPro.DopCommon;
	using LandeZa.OpticsPro.DopCommon.Helpers;
	using LandeZa.OpticsPro.Export.Lightroom.Properties;
	using PelveNex.Extensibility;
	using PostSharp.Patterns.Contracts;
	using Solvanex.Export;
	using PelveNex.Logger.Extension;
	using ProcessHelper = LandeZa.OpticsPro.DopCommon.Helpers.ProcessHelper;

	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class LightroomCommandLineLauncher : ICommandLineLauncher
	{
		#region Constructors

		[ImportingConstructor]
		public LightroomCommandLineLauncher(
			[Import("CreateExternalSelectionCommand")] [NotNull] BaseCommand createExternalSelectionCommand,
			[NotNull] IMainWindowService mainWindowService,
			[NotNull] IImportPluginsManager importPluginsManager,
			[NotNull] IApplicationNavigationService navigationService,
			[NotNull] IExportCommandsViewModel exportCommandsViewModel)
		{
			this.createExternalSelectionCommand = createExternalSelectionCommand;
			this.importPluginsManager = importPluginsManager;
			this.mainWindowService = mainWindowService;
			this.navigationService = navigationService;
			this.exportCommandsViewModel = exportCommandsViewModel;
		}

		#endregion


		#region ICommandLineLauncher Members

		public bool CanLaunch(ICommandLineLauncherOptions options)
		{
			// True only for non-null options whose mode equals "lightroom" in any letter case and
			// that carry at least one file, so an empty file list makes the launcher decline.
			return options != null
				&& "lightroom".Equals(options.Mode, StringComparison.InvariantCultureIgnoreCase)
				&& options.Files.Any();
		}

		public void Launch(ICommandLineLauncherOptions options)
		{
			try
			{
				// Runs before the new selection is created, so it acts on whatever selection was
				// left from earlier.
				this.importPluginsManager.ClearSelectedList();
				string applicationFilePath;

				// When the options give no application path (null or empty), the parent process
				// path reported by the process helper is used instead.
				if (string.IsNullOrEmpty(options.ApplicationFilePath))
				{
					applicationFilePath = ProcessHelper.Instance.GetParentProcessFilePath();
				}
				else
				{
					applicationFilePath = options.ApplicationFilePath;
				}

				var dropCommandData = DropCommandData.FromFiles(options.Files, applicationFilePath, true);
				this.createExternalSelectionCommand.Execute(dropCommandData, this.mainWindowService.MainWindow);
				this.navigationService.SelectTab(ApplicationNavigationTab.Import);
				this.SwitchLastUsedExportToLightroomExport();
			}
			catch (Exception exception)
			{
				// Any failure ends up here, including Single not finding exactly one Lightroom
				// export. Steps that already ran are not undone, and the caller sees no exception.
				Log.Helper.Lightroom().Error(exception, "LightroomCommandLineLauncher::Launch failed.");
			}
		}

		public string GetStartupMethodAnalytics(ICommandLineLauncherOptions options)
		{
			return "From Lightroom";
		}

		#endregion

		#region Methods

		private void SwitchLastUsedExportToLightroomExport()
		{
			// Single throws when no embedded export, or more than one, carries the localized
			// Lightroom export name, and Launch catches and logs that.
			var lightroomExport = this.exportCommandsViewModel.EmbeddedExportCommands.Single(x => x.Name == Resources.LightroomExport);
			this.exportCommandsViewModel.LastUsedEmbeddedExport = lightroomExport;
		}

		#endregion

		#region Fields

		private readonly BaseCommand createExternalSelectionCommand;

		private readonly IImportPluginsManager importPluginsManager;

		private readonly IMainWindowService mainWindowService;

		private readonly IApplicationNavigationService navigationService;

		private readonly IExportCommandsViewModel exportCommandsViewModel;

		#endregion
	}
}
