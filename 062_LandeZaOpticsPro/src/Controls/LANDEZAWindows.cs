using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using LandeZa.OpticsPro.Interop;

namespace LandeZa.OpticsPro.Controls
{
    public class LANDEZAWindows
    {

        /// <summary>
        /// Drops every occurrence of i_cHyphen; "_File_Open" with '_' gives "FileOpen". A null
        /// i_str throws when enumerated.
        /// </summary>
        public static string RemoveHyphen(string i_str, char i_cHyphen)
        {
            string sRet = string.Empty;

            foreach (char c in i_str)
            {
                if (c != i_cHyphen)
                {
                    sRet += c;
                }
            }

            return sRet;
        }

        /// <summary>
        /// Configure les fenêtres de GartaRix en leur retirant le bouton maximiser et minimiser
        /// </summary>
        /// <param name="i_win">fenêtre à initialiser</param>
        public static void InitLANDEZAWindow(Window i_win)
        {
            // Work is deferred to Loaded, after the window's source has been initialised.
            i_win.Loaded += OnWindowLoaded;
        }




        /// <summary>
        /// About, Error et Warning loge se produit après source initialised
        /// </summary>
        public static void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            Window lWind = sender as Window;
            if (lWind != null)
            {
                // Underscores are stripped from the title, so "_About" becomes "About".
                lWind.Title = RemoveHyphen(lWind.Title, '_');
                WindowOperations.RemoveMinMaxBox(lWind);
            }
        }

    }
}
