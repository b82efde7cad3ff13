/*
 * A toolbar panel whose constructor adds a single WorkspacePanel, built with the given fine-tune
 * frame, to the inherited stack panel.
 */
using System.Windows;
using System.Windows.Controls;

using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;

namespace LandeZa.OpticsPro.Controls
{
    public class WorkspaceBarPanel : HeaderToolbarPanel
    {
        public WorkspaceBarPanel(FineTuneFrame i_frame)
        {
            m_stackpanel.Children.Add(new WorkspacePanel(i_frame));
        }
    }
}
