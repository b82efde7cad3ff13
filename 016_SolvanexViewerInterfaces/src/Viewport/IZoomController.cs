/*
 * Zoom operations (fit, 100 percent, or a step by an integer delta), together with fit-state flags
 * and a change event.
 */
using System;

namespace Solvanex.Viewer.Interfaces.Viewport
{
    public interface IZoomController
    {
        event Action ZoomChanged;

        bool CanFit { get; }

        bool IsFit { get; }

        bool TrackFit { get; }

        void ZoomToFit();

        void Zoom100Percent();

        void Zoom(int delta);
    }
}
