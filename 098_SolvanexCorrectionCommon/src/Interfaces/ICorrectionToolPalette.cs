/*
 * Exposes the preview tool view model that a correction palette hosts.
 */
using PelveNex.UI.Interfaces;
using PelveNex.UI.Mvvm;

namespace Solvanex.Correction.Common.Interfaces
{
    public interface ICorrectionToolPalette
    {
        PreviewToolViewModel PreviewToolViewModel { get; }
    }
}
