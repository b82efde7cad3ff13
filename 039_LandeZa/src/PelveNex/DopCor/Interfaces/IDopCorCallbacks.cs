/*
 * Calls the DopCor service makes back into its client session; relativeUri names the status
 * endpoint of one process. All of them are one-way except OnFatalError, whose service-side call
 * waits until the client has handled it.
 */
using System;
using System.ServiceModel;
using LandeZa.OpticsPro.DopCommon.WCF;
using LandeZa.OpticsPro.DopCommon;

namespace PelveNex.DopCor.Interfaces
{
    public interface IDopCorCallbacks
    {
        [OperationContract(IsOneWay = true)]
        void OnProcessStarted(string relativeUri);

        [OperationContract(IsOneWay = true)]
        void OnProcessFinished(string relativeUri);

        [OperationContract(IsOneWay = true)]
        void OnNotifyPropertyChanged(string propertyName);

        [OperationContract(IsOneWay = true)]
        [NetDataContract]
        void OnErrorAdded(Exception exception);

        [OperationContract(IsOneWay = false)]
        [NetDataContract]
        void OnFatalError();
    }
}
