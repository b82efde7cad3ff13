/*
 * Declares the shared module contract for the GPU frame being shown. Events fire when that frame,
 * its zoom manager or the blink-as-shot state changes, and the delegates hand each handler the new
 * value directly.
 */
using LandeZa.OpticsPro.Controls.DisplayGPU;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.UI.ZoomManager;
using PostSharp.Patterns.Utilities;
using System;

namespace LandeZa.OpticsPro.Modules
{
    public delegate void CurrentFrameChangedHandler(IGpuFrameBase newFrame);

    public delegate void CurrentZoomManagerChangedHandler(ZoomManager newZoomManager);

    [ExportModuleType]
    public interface ICurrentFrameController : IZoomManagerController, ISharedModule
    {
        IGpuFrameBase CurrentFrame { get; }

        event CurrentFrameChangedHandler CurrentFrameChanged;

        event CurrentZoomManagerChangedHandler CurrentZoomManagerChanged;

        event Action<bool> BlinkAsShotChanged;
    }
}
