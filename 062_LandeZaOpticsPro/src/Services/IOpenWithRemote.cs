/*
 * Declares a WCF contract for passing file paths to open; the one-way operation returns no reply
 * or fault to callers.
 */
using System.Collections.Generic;
using System.ServiceModel;


namespace LandeZa.OpticsPro.Services
{
    [ServiceContract(Namespace = "http://www.opticsvendor.example/OpticsPro/2012")]
    interface IOpenWithRemote
    {
        [OperationContract(IsOneWay = true)]
        void OpenWithFiles(IEnumerable<string> files);
    }
}
