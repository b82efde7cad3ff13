/*
 * Builds a WinForms context menu for a GPU display frame, with entries chosen from a list of
 * WhatToPrepare flags passed to the constructor. The constructor calls Prepare, which creates and
 * styles the ContextMenuStrip and then appends entries in a fixed order. Most entries are bound to
 * commands looked up by name in the service locator. Their clicks go through OnExecuteCommand,
 * which runs the command and parameter stored in the item's Tag. The submenu builders copy their
 * drop-downs from ContextMenu, so they only work after Prepare has assigned it.
 */
namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
	#region Usings

	using System.Windows;
	using global::PelveNex.Extensibility;
	using System.Collections.Generic;
	using LandeZa.OpticsPro.Controls.DisplayGPU;
	using System.Windows.Forms;
	using System;
	using System.Linq;
	using LandeZa.OpticsPro.Export;
	using LandeZa.OpticsPro.Interfaces;
	using System.Drawing;
	using LandeZa.OpticsPro.UI;
	using Solvanex.UI.Commands;
	using System.Windows.Input;
	using LandeZa.OpticsPro.PresetManager;
	using Application = System.Windows.Application;
	using Services = PelveNex.Extensibility.Services;

	#endregion
	public class GpuFrameMenu
	{
		#region Public Properties

		/// <summary>
		/// Set only by Prepare, so each GpuFrameMenu instance holds a fresh strip; the submenu
		/// builders read it to create their drop-downs.
		/// </summary>
		public ContextMenuStrip ContextMenu { get; private set; }

		#endregion

		#region Public Methods and Operators

		private static ToolStripMenuItem AddMenuItem(string text)
		{
			// Every item in this menu is created here, so they all share MiscWinFoms.MenuFont; the
			// overloads below add click behaviour on top.
			return new ToolStripMenuItem { Text = text, Font = MiscWinFoms.MenuFont };
		}

		private static ToolStripMenuItem AddMenuItem(string text, EventHandler handler)
		{
			var retval = AddMenuItem(text);
			// A null handler yields an item that simply does nothing on click.
			if (handler != null)
				retval.Click += handler;
			return retval;
		}

		private static ToolStripMenuItem AddMenuItem(string text, RoutedCommand cmd, object param = null)
		{
			var retval = AddMenuItem(text);
			retval.Click += OnExecuteCommand;
			// Tag carries the command, the main WPF window as target and the parameter, because
			// the shared OnExecuteCommand handler has no other way to know which command this item
			// stands for.
			retval.Tag = new CmdAndParamAgregate(cmd, Application.Current.MainWindow, param);
			// Enabled is evaluated once, when the item is built, by asking the command with a null
			// parameter and the main window as target; it is not refreshed afterwards.
			retval.Enabled = cmd.CanExecute(null, Application.Current.MainWindow);
			return retval;
		}

		/// <summary>
		/// Single Click handler for all command items; senders that are not menu items, or that
		/// have no CmdAndParamAgregate in Tag, are ignored.
		/// </summary>
		private static void OnExecuteCommand(object sender, EventArgs e)
		{
			var menu = sender as ToolStripMenuItem;
			if (menu == null)
				return;
			var cmdParam = menu.Tag as CmdAndParamAgregate;
			if (cmdParam == null)
				return;
			cmdParam.ExecuteCommand();
		}

		private static void OnOpenImageInfoBox(object sender, EventArgs e)
		{
			// The click arguments are not used, and null is passed to Show.
			ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IImagePropertyService>().Show(null);
		}

		/// <summary>
		/// Runs OpenInputImagesWithCommand with the ExternalEditor held in the clicked item's Tag
		/// as parameter; if Tag holds anything else, the cast yields null and the command receives
		/// null.
		/// </summary>
		private static void OnOpenInputWith(object sender, EventArgs e)
		{
			var menu = sender as ToolStripMenuItem;
			if (menu == null)
				return;
			var editor = menu.Tag as ExternalEditor;
			var openInsideCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenInputImagesWithCommand");
			openInsideCmd.Execute(editor, Application.Current.MainWindow);
		}

		/// <summary>
		/// Same flow as OnOpenInputWith, but through OpenOutputImagesWithCommand.
		/// </summary>
		private static void OnOpenOutputWith(object sender, EventArgs e)
		{
			var menu = sender as ToolStripMenuItem;
			if (menu == null)
				return;
			var editor = menu.Tag as ExternalEditor;
			var openInsideCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenOutputImagesWithCommand");
			openInsideCmd.Execute(editor, Application.Current.MainWindow);
		}

		/// <summary>
		/// Acts only when the item's Tag is a FolderElement: its GetPresetDataObject is passed to
		/// ApplyPresetFolderElementCommand, and items with any other Tag do nothing.
		/// </summary>
		private static void OnPresetClick(object sender, EventArgs handler)
		{
			var menu = sender as ToolStripMenuItem;
			if (menu == null)
				return;

			var node = menu.Tag as FolderElement;
			if (node != null)
			{
				var applyPresetCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ApplyPresetFolderElementCommand");
				applyPresetCmd.Execute(node.GetPresetDataObject, Application.Current.MainWindow);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Requires exactly one selected item in the IDopSelectionManager. With no manager, no
		/// selection or several selected items, the entry is disabled and gets a single
		/// OpenWith_NoOutput placeholder. Otherwise OpenWithMenu fills it from list, wiring
		/// OnOpenInputWith or OnOpenOutputWith according to isInputFile.
		/// </summary>
		private ToolStripMenuItem AddOpenWith(string title, IEnumerable<IDopInputItem> list, bool isInputFile)
		{
			var menu = new ToolStripMenuItem { Text = title, Font = MiscWinFoms.MenuFont, DropDown = MiscWinFoms.DuplicateContextMenuStrip(ContextMenu) };

			var browser = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>();
			if ((browser == null) || (browser.SelectedItems.Count() != 1))
			{
				var submenu = AddMenuItem(Properties.Resources.OpenWith_NoOutput);
				menu.Enabled = false;
				menu.DropDownItems.Add(submenu);
				return menu;
			}

			// One output - if there is only one output: build menu with that only item, otherwise, add menu for each output
			var inputItem = browser.SelectedItems.FirstOrDefault();
			// Reached when the single selected entry is null; the entry is disabled but, unlike
			// the branch above, gets no placeholder child.
			if (inputItem == null)
			{
				menu.Enabled = false;
				return menu;
			}

			// Currently one input item, only one sending directly that item
			if (isInputFile)
				OpenWithMenu.PopulateWinFormMenu(menu, list, OnOpenInputWith, true);
			else
				OpenWithMenu.PopulateWinFormMenu(menu, list, OnOpenOutputWith, false);

			return menu;
		}

		/// <summary>
		/// Each OutputItem of the single selected IDopInputItem becomes an entry that runs
		/// OpenFileInExplorerCommand with that output's full path. Any other selection (none,
		/// several, null, or not an IDopInputItem) disables the entry and gives it no children. An
		/// input with no outputs gives an enabled entry with an empty drop-down.
		/// </summary>
		private ToolStripMenuItem AddOutputFiles(string title)
		{
			var menu = new ToolStripMenuItem { Text = title, Font = MiscWinFoms.MenuFont, DropDown = MiscWinFoms.DuplicateContextMenuStrip(ContextMenu) };
			var browser = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>();

			#region One output - if there is only one output then build a menu with that only item;

			if ((browser == null) || (browser.SelectedItems.Count() != 1))
			{
				menu.Enabled = false;
				return menu;
			}

			// Currently one input item, only that item
			var firstSelected = browser.SelectedItems.FirstOrDefault();
			if ((firstSelected == null))
			{
				menu.Enabled = false;
				return menu;
			}

			var item = firstSelected as IDopInputItem;
			if ((item == null))
			{
				menu.Enabled = false;
				return menu;
			}

			var openInExplorerCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenFileInExplorerCommand");

			foreach (var output in item.OutputItems)
			{
				// Add a new item for that output:
				var name = string.Format("{0} ( {1} )", output.Format.OutputName, output.NameWithoutExtension);
				// The cast requires every output's Source to be an IDopFileSource; any other
				// source type throws InvalidCastException here.
				var path = ((IDopFileSource)output.Source).FullPath;
				var submenu = AddMenuItem(name, openInExplorerCmd, path);
				menu.DropDownItems.Add(submenu);
			}

			#endregion
			return menu;
		}

		/// <summary>
		/// FolderElement.BuildSubMenu walks the SubFolders under the shared preset manager's root
		/// and attaches handler to the entries it builds.
		/// </summary>
		private ToolStripMenuItem AddPresets(string title, EventHandler handler)
		{
			var menu = new ToolStripMenuItem { Text = title, Font = MiscWinFoms.MenuFont };
			var presetManager = PresetManager.SharedPresetManager;
			menu.DropDown = MiscWinFoms.DuplicateContextMenuStrip(ContextMenu);
			FolderElement.BuildSubMenu(menu, presetManager.PresetsContainer.Root.SubFolders, handler);
			return menu;
		}

		private void Prepare(IEnumerable<IDopInputItem> callers, ICollection<WhatToPrepare> list)
		{
			// A new strip is created on every call, and it must be assigned before any submenu
			// builder below runs, since each of them copies it for its drop-down.
			ContextMenu = new ContextMenuStrip();

			var devContext = ContextMenu.CreateGraphics();

			ContextMenu.BackColor = Color.FromArgb(57, 57, 57);
			ContextMenu.Font = MiscWinFoms.MenuFont;
			ContextMenu.ForeColor = Color.White;
			ContextMenu.ShowCheckMargin = false;
			ContextMenu.ShowImageMargin = false;
			ContextMenu.ShowItemToolTips = false;
			ContextMenu.Renderer = new MiscWinFoms.MyRenderer();

			// Entries are appended in this fixed order whatever the order of flags in list;
			// duplicate flags add nothing, because only Contains is tested.
			ToolStripMenuItem item;

			if (list.Contains(WhatToPrepare.ImageProperties))
			{
				item = AddMenuItem(Properties.Resources.BoxImageProperties, OnOpenImageInfoBox);
				ContextMenu.Items.Add(item);
			}

			if (list.Contains(WhatToPrepare.ApplyPreset))
			{
				item = AddPresets(Properties.Resources.MenuContext_Thumbnail_CPA_Apply, OnPresetClick);
				ContextMenu.Items.Add(item);
			}

			if (list.Contains(WhatToPrepare.CreatePresetFromCurrentSettings))
			{
				item = AddMenuItem(Properties.Resources.Preset_CreateFromImage, PresetCommands.CreateFromSettings);
				ContextMenu.Items.Add(item);
			}

			if (list.Contains(WhatToPrepare.CopyCorrectionSettings))
			{
				var copyImageSettingstCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CopySettingsCommand");
				item = AddMenuItem(Properties.Resources.MenuEdit_Thumbnail_CPA_Copy, copyImageSettingstCmd);
				ContextMenu.Items.Add(item);
			}

			if (list.Contains(WhatToPrepare.PasteCorrectionSettings))
			{
				var pasteImageSettingsCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("PasteSettingsCommand");
				item = AddMenuItem(Properties.Resources.MenuEdit_Thumbnail_CPA_Paste, pasteImageSettingsCmd);
				ContextMenu.Items.Add(item);
			}

			if (list.Contains(WhatToPrepare.StartProcessing))
			{
				// This separator is added only when processing is requested, so it sits directly
				// above the processing entry.
				ContextMenu.Items.Add(new ToolStripSeparator());
				var processProjectCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ProcessProjectCommand");
				item = AddMenuItem(Properties.Resources.ProcessingStartMenu, processProjectCmd);
				ContextMenu.Items.Add(item);
			}

			///////////////
			// ROTATIONS //
			///////////////

			ContextMenu.Items.Add(new ToolStripSeparator());
			// The separator above this block, like the one above the show-input block, is added
			// unconditionally, so it appears even when its group is not requested.
			if (list.Contains(WhatToPrepare.Rotations))
			{
				var rotateLeftCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RotateLeftCommand");
				item = AddMenuItem(Properties.Resources.Thumbnail_Rotation_RotateLeft, rotateLeftCmd);
				ContextMenu.Items.Add(item);

				var rotateRightCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RotateRightCommand");
				item = AddMenuItem(Properties.Resources.Thumbnail_Rotation_RotateRight, rotateRightCmd);
				ContextMenu.Items.Add(item);
			}

			/////////////////
			// SHOW INPUTS //
			/////////////////

			ContextMenu.Items.Add(new ToolStripSeparator());
			if (list.Contains(WhatToPrepare.ShowInputFile))
			{
				var openInExplorerCmd = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenFileInExplorerCommand");
				// The input entry passes no parameter to OpenFileInExplorerCommand, while each
				// output entry passes that output's path.
				item = AddMenuItem(Properties.Resources.Thumbnail_ShowFile, openInExplorerCmd);
				ContextMenu.Items.Add(item);
			}

			//////////////////
			// SHOW OUTPUTS //
			//////////////////

			if (list.Contains(WhatToPrepare.ShowOutputFiles))
			{
				item = AddOutputFiles(Properties.Resources.Thumbnail_ShowOutputFile);
				ContextMenu.Items.Add(item);
			}

			// The input and output open-with entries share AddOpenWith and the same callers list;
			// only the isInputFile flag, and so the handler, differs.
			if (list.Contains(WhatToPrepare.OpenInputWith))
			{
				item = AddOpenWith(Properties.Resources.OpenInputWith, callers, true);
				ContextMenu.Items.Add(item);
			}

			if (list.Contains(WhatToPrepare.OpenOutputWith))
			{
				item = AddOpenWith(Properties.Resources.OpenOutputsWith, callers, false);
				ContextMenu.Items.Add(item);
			}
			devContext.Dispose();
		}

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// ContextMenu is complete when the constructor returns; list is only queried through
		/// Contains during Prepare, so later changes to it do not alter the menu.
		/// </summary>
		public GpuFrameMenu(List<IDopInputItem> callers, List<WhatToPrepare> list)
		{
			Prepare(callers, list);
		}

		#endregion

		/// <summary>
		/// Flags that Prepare checks to decide which entries to build.
		/// </summary>
		public enum WhatToPrepare
		{
			ImageProperties,
			ApplyPreset,
			CreatePresetFromCurrentSettings,
			CopyCorrectionSettings,
			PasteCorrectionSettings,
			StartProcessing,
			Rotations,

			RemoveFromProject,
			ShowInputFile,
			ShowOutputFiles,
			OpenInputWith,
			OpenOutputWith,
		}
	}
}
