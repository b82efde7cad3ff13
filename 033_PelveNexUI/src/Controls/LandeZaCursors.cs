using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace PelveNex.UI.Controls
{
    /// <summary>
    /// Classe permettant de fabriquer des cursors pour WPF, pour un teste par exemple, ou pour remplacer
    /// des cursors automatiques de .Net
    /// Elle est mise en commun dans ce fichier pour éviter des duplications
    /// </summary>
    public static class LandeZaCursors
    {
        #region CURSOR MANAGEMENT
        [DllImport("user32.dll")]
        static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// utilitaire servant a creer des cursors pour WPF
        /// </summary>
        public static Cursor CreateCursorFromBitmap(Bitmap i_bmp)
        {
            // GetHicon creates a native icon handle that the bitmap does not free; it is recorded
            // so DestroyAllHICons can release it.
            IntPtr hCursor = i_bmp.GetHicon();
            s_lstHIcons.Add(hCursor);
            return new Cursor(hCursor); 
        }

        /// <summary>
        /// utilitaire servant a creer des cursors pour WPF
        /// </summary>
        public static System.Windows.Input.Cursor CreateInputCursorFromBitmap(Bitmap i_bmp)
        {
            IntPtr hCursor = i_bmp.GetHicon();
            s_lstHIcons.Add(hCursor);
            // With false passed here, the handle object leaves the icon handle to DestroyAllHICons.
            SafeFileHandle handle = new SafeFileHandle(hCursor, false);
            return System.Windows.Interop.CursorInteropHelper.Create(handle);
        }
        
        /// <summary>
        /// utilitaire servant a detruire les cursors
        /// </summary>
        public static void DestroyCursor(ref Cursor io_cursor)
        {
            if (io_cursor != null)
            {
                IntPtr hCursor = io_cursor.Handle;
                // The handle is dropped from the list so that DestroyAllHICons will not destroy it
                // again.
                int index = s_lstHIcons.IndexOf(hCursor);
                if (index != -1)
                {
                    s_lstHIcons.Remove(hCursor);
                }
                DestroyIcon(hCursor);
                // The caller's reference is cleared so the destroyed cursor is not used again.
                io_cursor = null;
            }
        }

        /// <summary>
        /// The list of created HIcon
        /// </summary>
        public static List<IntPtr> s_lstHIcons = new List<IntPtr>();

        /// <summary>
        /// DestroyAllHICons for all creates HIcon in s_lstHIcons
        /// </summary>
        public static void DestroyAllHICons()
        {
            // Every handle still recorded is destroyed and the list emptied; a cursor still in use
            // afterwards points to a freed icon.
            foreach (var hicon in s_lstHIcons)
            {
                DestroyIcon(hicon);
            }
            s_lstHIcons.Clear();
        }
        #endregion
    }
}
