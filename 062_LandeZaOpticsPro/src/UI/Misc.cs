/*
 * Static helpers for the UI. The Win32 constants and the HiWord/LoWord word splitting serve
 * MessageHook's message decoding. The rest covers clearing a per-version temp folder, loading
 * pack-URI images, and showing an error box or a rename dialog. OpenWithImages picks or registers
 * an external editor and hands it to _OpenSelection, which builds a quoted file list and starts
 * the editor through ProcessHelper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.DialogBox;
using LandeZa.OpticsPro.UI.Commands;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.UI.UI.Controls;
using LandeZa.OpticsPro.Export;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.DopCommon.Helpers;
using PelveNex.SystemInfos;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;

namespace LandeZa.OpticsPro.UI
{
    using Services = PelveNex.Extensibility.Services;
    class Misc
    {
        public enum Win32Mouse
        {
            MK_CONTROL = 0x0008,
            MK_SHIFT = 0x0004,
            MK_MBUTTON = 0x0010,
            MK_LBUTTON = 0x0001,
            MK_RBUTTON = 0x0002,
            MK_XBUTTON1 = 0x0020,
            MK_XBUTTON2 = 0x0040,
        }

        public enum Win32Messages
        {
            WM_MOUSEWHEEL = 0x20A,
            WM_KEYFIRST = 0x0100,
            WM_KEYLAST = 0x0108,
            WM_MOUSEFIRST = 0x0200,
            WM_MOUSEMOVE = 0x0200,
            WM_LBUTTONDOWN = 0x0201,
            WM_MOUSELAST = 0x20E,
            WM_CONTEXTMENU = 123,
            WM_USER = 0x400,
            WM_COPYDATA = 0x4A
        }

        /// <summary>
        /// Builds the folder name from the entry assembly's file version as Major.Minor.Build. For
        /// example, 3.2.15 gives TEMP\LandeZa Labs\3.2.15. That folder and its contents are
        /// deleted, and any failure is swallowed.
        /// </summary>
        public static void CleanPreviousUpdates()
        {
            var assembly = Assembly.GetEntryAssembly();
            var info = FileVersionInfo.GetVersionInfo(assembly.Location);
            string appVersion = string.Format("{0}.{1}.{2}", info.FileMajorPart.ToString(), info.FileMinorPart.ToString(), info.FileBuildPart.ToString());
            string updatePath = Path.Combine(Path.GetTempPath(), "LandeZa Labs");
            updatePath = Path.Combine(updatePath, appVersion);
            if (System.IO.Directory.Exists(updatePath))
            {
                try
                {
                    Directory.Delete(updatePath, true);
                }
                catch
                {
                    //No need to report problems at this time. All this is a side job and doesn't affect the application
                }
            }
        }

        /// <summary>
        /// The icon named i_icon among the program's UI/Resources images.
        /// </summary>
        public static System.Windows.Media.ImageSource GetImage(string i_icon)
        {
            return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/GartaRix;component/UI/Resources/" + i_icon));
        }

        public static void DiplayErrorMessage(string msg)
        {
            LandeZaMessageBox.Show(msg, MainWindowServiceExtension.MainWindow(Services.Helper).Title, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error, LandeZaMessageBoxResult.Cancel, LandeZaMessageBoxResult.Ok, false);
        }

        /// <summary>
        /// Shifts right by 16 and masks to 16 bits. Casting to short turns values from 0x8000
        /// upward negative, so 0xFF880000 yields -120.
        /// </summary>
        public static short HiWord(uint i)
        {
            uint high16bit = Convert.ToUInt32(0xffff);
            uint itemp = (i >> 16) & high16bit;
            return ((short)itemp);
        }

        /// <summary>
        /// Keeps the low 16 bits as a signed short, so 0x12345678 yields 0x5678.
        /// </summary>
        public static short LoWord(uint i)
        {
            uint low16bit = Convert.ToUInt32(0xffff);
            uint itemp = i & low16bit;
            return ((short)itemp);
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or closed without a result, and otherwise the
        /// entered name. The dialog is owned by the main window's top-most window.
        /// </summary>
        public static string OpenRenameDialogBox(string title, string startName, List<string> unallowedAnswers)
        {
            var saveAsBox = new SaveAsDialogBox(title, Resources.RenameTitle, startName, unallowedAnswers)
            {
                Owner = MainWindowServiceExtension.MainWindow(Services.Helper).TopMostWindow,
            };
            var res = saveAsBox.ShowDialog();
            if ((res == false) || (res == null))
                return null;
            return saveAsBox.SaveAsName;
        }

        /// <summary>
        /// When there is no param or no editor, the user picks an executable. The folder is
        /// remembered in settings. An editor already registered with that path is reused; otherwise
        /// a new one is added and the list saved. A null param can still register an editor, but
        /// nothing is launched. When isInputFile is false, _OpenSelection gets a null list and
        /// returns without starting anything.
        /// </summary>
        public static void OpenWithImages(OpenWithParameter param, bool isInputFile)
        {
            ExternalEditor editor = param == null ? null : param.Editor;
            if (editor == null)
            {
                // Display a file dialog box where we select the multiple files in order to call the external application
                OpenFileDialog of = new OpenFileDialog { RestoreDirectory = true, InitialDirectory = LandeZa.OpticsPro.Properties.Settings.Default.LastDir_ReviewOpenWith, Filter = Resources.FilteredExtensions, Multiselect = false };

                if (of.ShowDialog() != DialogResult.OK)
                    return;
                LandeZa.OpticsPro.Properties.Settings.Default.LastDir_ReviewOpenWith = System.IO.Path.GetDirectoryName(of.FileName);
                LandeZa.OpticsPro.Properties.Settings.Default.Save();
                editor = ExternalEditor.Editors.FirstOrDefault(ed => ed.Path == of.FileName);
                if (editor == null)
                {
                    editor = new ExternalEditor { Path = of.FileName };
                    ExternalEditor.Editors.Add(editor);
                    ExternalEditor.Editors.Save();
                }
            }
            if (param != null)
                _OpenSelection(editor, isInputFile ? param.Caller : null);
        }

        private static void _OpenSelection(ExternalEditor editor, IEnumerable<IDopItem> list)
        {
            // If no item has an existing file source, paramList stays empty and the editor starts
            // with no arguments.
            if ((editor == null) || !FileHelper.Instance.TryExists(editor.Path) || list == null || !list.Any())
                return;
            string paramList = string.Empty;
            // Items are taken newest first by CreationDate. Each path is quoted and followed by a
            // space, as in "C:\a.tif" "C:\b.tif" .
            foreach (var item in list.OrderByDescending(x => x.CreationDate))
            {
                var source = item.Source as IDopFileSource;
                if (source != null)
                {
                    if (FileHelper.Instance.TryExists(source.FullPath) && !String.IsNullOrEmpty(source.FullPath))
                        paramList += ("\"" + source.FullPath + "\" ");
                }
            }
            ProcessHelper.Instance.TryStart(editor.Path, paramList);
        }
    }
}
