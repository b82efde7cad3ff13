/*
 * Service contract for following one running process. Each getter is a separate remote operation,
 * and Errors and SavedImages use NetDataContract serialization. Its events are not operations; the
 * remote service forwards them through IDopCorCallbacks instead.
 */
using LandeZa.OpticsPro.DopCommon.WCF;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System;

namespace PelveNex.DopCor.Interfaces
{
    [ServiceContract(Namespace = "http://www.imaging-vendor.example/OpticsPro/2012")]
    public interface IProcessInfo : INotifyPropertyChanged
    {
        event ErrorEventHandler ErrorAdded;

        bool IsCancelled { [OperationContract] get; }

        bool HasErrors { [OperationContract] get; }

        IEnumerable<Exception> Errors { [OperationContract] [NetDataContract] get; }

        IDictionary<IFileOutputSettings, string> SavedImages { [OperationContract] [NetDataContract] get; }

        string CurrentStep { [OperationContract] get; }

        uint Progression { [OperationContract] get; }
    }
}
