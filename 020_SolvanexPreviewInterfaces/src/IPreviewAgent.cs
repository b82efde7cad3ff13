/*
 * Declares the internal, disposable agent that targets register with. Through it they request
 * feedback values or processing, and each request can be cancelled by token.
 */
namespace Solvanex.Preview.Interfaces
{
    using System;
    using System.Threading;

    internal interface IPreviewAgent : IDisposable
    {
        void RequestFeedbackValues(ITarget target, CancellationToken cancellationToken);

        void RequestProcess(ITarget target, CancellationToken cancellationToken);

        void Register(IInternalTarget target);

        void Unregister(IInternalTarget target);
    }
}
