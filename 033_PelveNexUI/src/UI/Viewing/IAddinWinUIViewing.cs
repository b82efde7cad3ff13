/*
 * Contract through which an implementer supplies lists of preview mode selectors and preview tool
 * selectors.
 */
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;
using System.Collections.Generic;

namespace PelveNex.UI.UI.Viewing
{
    public interface IAddinWinUIViewing
    {
        List<PreviewModeSelector> BuildPreviewModeSelectorList();
        List<PreviewToolSelector> BuildPreviewToolSelectorList();
    }
}
