/*
 * A preview mode target that is also a WPF input element and reports its current tool and context.
 */
using System.Windows;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;

namespace PelveNex.UI.Viewing.Tools
{
    public interface IPreviewToolTarget : IPreviewModeTarget, IInputElement
    {
        PreviewToolContext CurrentContext { get; }
        PreviewTool CurrentTool { get; }
    }
}
