/*
 * Extends the public target contract with what the preview pipeline needs internally: a name, a
 * mode, the requested scale and region, a filter and the last engine exception. Engine results
 * come in through methods that take a scale, an image, feedback values and an exception. The
 * processed variant also takes the region. TryGetUpdatedSettings reports through its return value
 * whether it has settings to give back for a given preview source.
 */
namespace Solvanex.Preview.Interfaces
{
    using System;
    using System.Collections.Generic;

    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;
    using PelveNex.CorrectionEngine.Interfaces.Image;

    internal interface IInternalTarget : ITarget, IDisposable
    {
        string Name { get; }

        TargetMode Mode { get; }

        EngineException LastException { get; }

        IFilter Filter { get; }

        uint RequestedScale { get; }

        IRegion RequestedRegion { get; }

        void UpdateRequest(
            uint scale,
            IImage image,
            IDictionary<string, object> feedbackValues,
            EngineException exception);

        void OnEngineTargetPrepared(
            uint scale,
            IImage image,
            IDictionary<string, object> feedbackValues,
            EngineException exception);

        void OnEngineTargetProcessed(
            uint scale,
            IRegion region,
            IImage image,
            IDictionary<string, object> feedbackValues,
            EngineException exception);

        void ResetException();

        bool TryGetUpdatedSettings(IPreviewSource previewSource, out IDictionary<string, object> settings);
    }
}
