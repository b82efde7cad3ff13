using PelveNex.UI.UI.Viewing.Tools;
using System.Windows;
using IF = LandeZa.OpticsPro.Interfaces;
using UI2D = PelveNex.UI.UI.Viewing.Modes;

namespace PelveNex.UI.Viewing.Modes
{
    /// <summary>
    /// A DependencyObject that wraps a mode descriptor. ModeDescription exposes the descriptor
    /// read-only; subclasses can reach the protected field.
    /// </summary>
    public class PreviewMode : DependencyObject
    {
        protected UI2D.ModeDescriptor m_descr;

        public PreviewMode(UI2D.ModeDescriptor i_descr)
        {
            m_descr = i_descr;
        }

        public UI2D.ModeDescriptor ModeDescription
        {
            get
            {
                return m_descr;
            }
        }
    }
}
