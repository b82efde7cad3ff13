// Written for the build: the viewer's context menu (GpuFrameMenu) fills its "open with" submenus
// through OpenWithMenu.PopulateWinFormMenu, which no file defines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LandeZa.OpticsPro.Export;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
    /// <summary>
    /// Builds the "open with" entries: one per external editor the user registered.
    /// </summary>
    public static class OpenWithMenu
    {
        /// <summary>
        /// Adds one entry per external editor to the menu, the editor in its Tag (the click
        /// handler reads it there). The menu is disabled when no editor is registered, or, for
        /// output files, when none of the items has an output.
        /// </summary>
        public static void PopulateWinFormMenu(ToolStripMenuItem menu, IEnumerable<IDopInputItem> items, EventHandler onClick, bool isInputFile)
        {
            foreach (ExternalEditor editor in ExternalEditor.Editors)
            {
                var entry = new ToolStripMenuItem { Text = editor.Name, Tag = editor, Font = menu.Font };
                entry.Click += onClick;
                menu.DropDownItems.Add(entry);
            }

            if (menu.DropDownItems.Count == 0 ||
                (!isInputFile && (items == null || !items.Any(item => item.OutputItems.Any()))))
            {
                menu.Enabled = false;
            }
        }
    }
}
