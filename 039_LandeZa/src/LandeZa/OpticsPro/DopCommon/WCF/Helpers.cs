/*
 * Builds WCF hosts and clients over named pipes under a common base address, with matching
 * addresses and buffer limits on both sides. The CreateServer overloads funnel into one method.
 * That method hosts either a service type or a singleton instance, adds one endpoint named after
 * the contract, applies timeouts, 2 MiB buffer sizes and reader quotas, attaches the exception
 * marshalling behavior, and opens the host. CreateClient builds the same address with the same
 * limits and behavior, and returns a channel with no operation timeout. IsPortAvailable probes an
 * address by opening and then closing a host.
 */
using System;
using System.ServiceModel;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.DopCommon.WCF
{
    public class Helpers
    {
        /// <summary>
        /// CloseConnection uses this as the time limit for a graceful close.
        /// </summary>
        public static readonly TimeSpan DefaultTimeout = new TimeSpan(0, 0, 10);
        public static readonly String BaseAddress = "net.pipe://localhost/OpticsPro/";
        /// <summary>
        /// 2097152 bytes is 2 MiB. It caps buffers, received messages, array lengths and string
        /// content on both server and client bindings.
        /// </summary>
        private const int BufferSize = 2097152;

        public static ServiceHost CreateServer<TService, TContract>(String relativeUri, TContract singletonInstance, ushort timeout = 0) where TService : class where TContract : class
        {
            return CreateServer<TService, TContract>(Helpers.BaseAddress, relativeUri, singletonInstance, timeout);
        }

        /// <summary>
        /// TService needs new() here because, without an instance, WCF constructs the service
        /// itself.
        /// </summary>
        public static ServiceHost CreateServer<TService, TContract>(String relativeUri, ushort timeout = 0) where TService : class, new()  where TContract : class
        {
            return CreateServer<TService, TContract>(Helpers.BaseAddress, relativeUri, timeout);
        }

        public static ServiceHost CreateServer<TService, TContract>(String baseAddress, String relativeUri, TContract singletonInstance, ushort timeout = 0) where TService : class where TContract : class
        {
            return CreateServer(typeof(TService), typeof(TContract), baseAddress, relativeUri, timeout, singletonInstance);
        }

        public static ServiceHost CreateServer<TService, TContract>(String baseAddress, String relativeUri, ushort timeout = 0) where TService : class, new()  where TContract : class
        {
            return CreateServer(typeof(TService), typeof(TContract), baseAddress, relativeUri, timeout, null);
        }

        public static ServiceHost CreateServer(Type service, Type contract, String baseAddress, String relativeUri, ushort timeout = 0, Object singletonInstance = null)
        {
            var address = new Uri(new Uri(baseAddress), relativeUri);
            ServiceHost serviceHost;

            if (singletonInstance == null)
            {
                Log.Helper.WCF().Debug("Create WCF service with '{0}' contract", service.FullName);
                serviceHost = new ServiceHost(service, address);
            }
            else
            {
                Log.Helper.WCF().Debug("Create WCF service using instance of '{0}' contract", service.FullName);
                serviceHost = new ServiceHost(singletonInstance, address);
            }

            // The endpoint's relative address is the contract's name. Under the example above it
            // becomes .../OpticsPro/Preview/IContract, which is the address CreateClient builds.
            var endpoint = serviceHost.AddServiceEndpoint(contract, new NetNamedPipeBinding(), contract.Name);

            // A timeout of 0 means no limit; any other value is in seconds, so 30 gives 30-second
            // receive and send timeouts.
            if (timeout == 0)
            {
                endpoint.Binding.ReceiveTimeout = TimeSpan.MaxValue;
                endpoint.Binding.SendTimeout = TimeSpan.MaxValue;
            }
            else
            {
                endpoint.Binding.ReceiveTimeout = TimeSpan.FromSeconds(timeout);
                endpoint.Binding.SendTimeout = TimeSpan.FromSeconds(timeout);
            }
            ((NetNamedPipeBinding)endpoint.Binding).MaxBufferSize = BufferSize;
            ((NetNamedPipeBinding)endpoint.Binding).MaxReceivedMessageSize = BufferSize;
            ((NetNamedPipeBinding)endpoint.Binding).MaxBufferPoolSize = BufferSize;
            ((NetNamedPipeBinding)endpoint.Binding).MaxReceivedMessageSize = BufferSize;
            ((NetNamedPipeBinding)endpoint.Binding).ReaderQuotas.MaxArrayLength = BufferSize;
            ((NetNamedPipeBinding)endpoint.Binding).ReaderQuotas.MaxStringContentLength = BufferSize;

            // CreateClient adds the same behavior type, so both ends of a connection are
            // configured alike.
            endpoint.Behaviors.Add(new ExceptionMarshallingBehavior());

            Log.Helper.WCF().Debug("Start WCF service using endpoint: {0}", endpoint.Address.Uri);

            serviceHost.Open();
            return serviceHost;
        }

        /// <summary>
        /// Returns false when a host at the base address plus the port number, for example
        /// .../OpticsPro/8080, fails to open within 10 seconds. The probe host is closed whether or
        /// not it opened.
        /// </summary>
        public static Boolean IsPortAvailable<TService>(ushort port)
        {
            ServiceHost host = null;
            try
            {
                Uri address = new Uri(new Uri(BaseAddress), port.ToString());
                host = new ServiceHost(typeof(TService), address);
                host.Open(new System.TimeSpan(0, 0, 10));
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (host != null)
                {
                    host.CloseConnection();
                }
            }
            return true;
        }

        public static TContract CreateClient<TContract>(String relativeUri, Object callbackObject = null) where TContract : class
        {
            return CreateClient<TContract>(Helpers.BaseAddress, relativeUri, callbackObject);
        }

        public static TContract CreateClient<TContract>(String baseAddress, String relativeUri, Object callbackObject = null) where TContract : class
        {
            // Appends "/" and the contract type name, so the address matches the endpoint that
            // CreateServer adds under the same relative URI.
            Uri address = new Uri(new Uri(baseAddress), relativeUri + "/" + typeof(TContract).Name);
            ChannelFactory<TContract> channelFactory;

            if (callbackObject == null)
            {
                Log.Helper.WCF().Debug("Create channel with '{0}' contract", typeof(TContract).FullName);
                channelFactory = new ChannelFactory<TContract>(new NetNamedPipeBinding(), new EndpointAddress(address));
            }
            else
            {
                Log.Helper.WCF().Debug("Create duplex channel with '{0}' contract", typeof(TContract).FullName);
                // A callback object switches to a duplex factory, so the service can call back
                // into that object.
                channelFactory = new DuplexChannelFactory<TContract>(callbackObject, new NetNamedPipeBinding(), new EndpointAddress(address));
            }

            ((NetNamedPipeBinding)channelFactory.Endpoint.Binding).MaxBufferSize = BufferSize;
            ((NetNamedPipeBinding)channelFactory.Endpoint.Binding).MaxReceivedMessageSize = BufferSize;
            ((NetNamedPipeBinding)channelFactory.Endpoint.Binding).MaxBufferPoolSize = BufferSize;
            ((NetNamedPipeBinding)channelFactory.Endpoint.Binding).MaxReceivedMessageSize = BufferSize;
            ((NetNamedPipeBinding)channelFactory.Endpoint.Binding).ReaderQuotas.MaxArrayLength = BufferSize;
            ((NetNamedPipeBinding)channelFactory.Endpoint.Binding).ReaderQuotas.MaxStringContentLength = BufferSize;
            
            channelFactory.Endpoint.Behaviors.Add(new ExceptionMarshallingBehavior());

            Log.Helper.WCF().Debug("Instantiate channel on endpoint: {0}", channelFactory.Endpoint.Address.Uri);

            TContract contract = channelFactory.CreateChannel();
            ((IContextChannel) contract).OperationTimeout = TimeSpan.MaxValue;

            return contract;
        }
    }
}
