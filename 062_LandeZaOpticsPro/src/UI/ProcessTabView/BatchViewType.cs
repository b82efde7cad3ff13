/*
 * Names the two layouts a batch view can use: report or icon.
 */
namespace LandeZa.OpticsPro.UI.ProcessTabView
{
    public enum BatchViewType
    {
        ReportView,
        IconView
    }
}
