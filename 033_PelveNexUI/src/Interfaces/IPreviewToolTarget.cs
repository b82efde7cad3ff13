using System.Windows;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;

namespace PelveNex.UI.Interfaces
{
    /// <summary>
    /// The target of the preview tools
    /// </summary>
    public interface IPreviewToolTarget : IPreviewModeTarget, IInputElement
    {
        /// <summary>
        /// Gets the current tool context
        /// </summary>
        PreviewToolContext CurrentContext { get; }

        /// <summary>
        /// Gets the current preview tool
        /// </summary>
        IPreviewTool CurrentPreviewTool { get; }
    }
}
