/*
 * Describes what a target asks for: a priority, the requested scale and region, and a way to
 * update the request from a size.
 */
namespace Solvanex.Preview.Interfaces
{
    using System.Drawing;

    using PelveNex.CorrectionEngine.Interfaces.Engine;

    public interface ITargetRequest
    {
        int Priority { get; }

        uint RequestedScale { get; }

        IRegion RequestedRegion { get; }

        void UpdateRequest(Size size);
    }
}
