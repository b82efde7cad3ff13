/*
 * Internal contract for closing UI tied to a given main window.
 */
namespace LandeZa.OpticsPro.UI
{
    internal interface ICloseUI
    {
        void CloseUI(MainWindow win);
    }
}
