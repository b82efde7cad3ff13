using PelveNex.UI.UI.Viewing.Tools;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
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

        /// <summary>
        /// Changes the target's preview mode to the mode given as command parameter.
        /// </summary>
        public static readonly RoutedCommand ChangePreviewModeRoutedCommand = new RoutedCommand("ChangePreviewMode", typeof(PreviewMode));

        private readonly Dictionary<PreviewModeImage, ImageSource> m_images = new Dictionary<PreviewModeImage, ImageSource>();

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

        public string Label { get; set; }

        /// <summary>
        /// Shortcuts of the mode's command when none are given to it.
        /// </summary>
        public List<InputGesture> GestureList { get; set; }

        public void SetImage(PreviewModeImage i_state, ImageSource i_image)
        {
            m_images[i_state] = i_image;
        }
    }
}
