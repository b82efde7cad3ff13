/*
 * WCF service contract with a single one-way call that asks the running instance to come to the
 * front, without waiting for a reply.
 */
using System.ServiceModel;

namespace LandeZa.OpticsPro.Services
{
    [ServiceContract(Namespace = "http://www.landeza.example/OpticsPro/2012")]
    interface ISingleInstanceRemote
    {
        [OperationContract(IsOneWay = true)]
        void BringToFront();
    }
}
