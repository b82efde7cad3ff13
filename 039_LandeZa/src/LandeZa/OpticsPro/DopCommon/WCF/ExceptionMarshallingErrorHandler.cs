/*
 * WCF error handler that sends ordinary exceptions to the client as faults carrying the exception
 * itself. The exception is serialized with NetDataContractSerializer, so CLR type information
 * travels with it. FaultExceptions are left to WCF: ProvideFault leaves their fault untouched and
 * HandleError returns false for them.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Runtime.Serialization;

namespace LandeZa.OpticsPro.DopCommon.WCF
{
    class ExceptionMarshallingErrorHandler : IErrorHandler
    {
        bool IErrorHandler.HandleError(Exception error)
        {
            if (error is FaultException)
                return false;

            return true;
        }

        void IErrorHandler.ProvideFault(Exception error, 
            MessageVersion version, ref Message fault)
        {
            if (error is FaultException)
                return;

            FaultCode code = new FaultCode("Sender");
            FaultReason reason = new FaultReason(error.Message);
            MessageFault messageFault = 
                MessageFault.CreateFault(code, reason, error, new NetDataContractSerializer());

            fault = Message.CreateMessage(version, messageFault, null);
        }
    }
}
