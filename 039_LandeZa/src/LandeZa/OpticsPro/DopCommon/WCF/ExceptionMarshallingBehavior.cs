using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace LandeZa.OpticsPro.DopCommon.WCF
{
    /// <summary>
    /// Carries exceptions across an endpoint: the service side turns them into faults holding the
    /// exception (ExceptionMarshallingErrorHandler), the client side throws them again
    /// (ExceptionMarshallingMessageInspector).
    /// </summary>
    internal class ExceptionMarshallingBehavior : IEndpointBehavior
    {
        void IEndpointBehavior.AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        void IEndpointBehavior.ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new ExceptionMarshallingMessageInspector());
        }

        void IEndpointBehavior.ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new ExceptionMarshallingErrorHandler());
        }

        void IEndpointBehavior.Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
