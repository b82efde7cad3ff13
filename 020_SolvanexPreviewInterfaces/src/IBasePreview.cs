/*
 * Defines the disposable base of previews, generic over their target type. Its one operation
 * creates a target from correction settings, mode, priority, request and filter.
 */
namespace Solvanex.Preview.Interfaces
{
    using System;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preview;

    using PelveNex.CorrectionEngine.Interfaces.Agent;

    public interface IBasePreview<TTarget> : IDisposable where TTarget : ITarget
    {
        TTarget CreateTarget(
            ICorrectionSettings settings,
            TargetMode mode,
            int priority,
            ITargetRequest request,
            ICorrectionFilter filter);
    }
}
