/*
 * Closes an opened WCF communication object within Helpers.DefaultTimeout and swallows
 * communication and timeout errors. It then aborts and disposes the object whether or not the
 * close succeeded. A null reference or any state other than Opened is left untouched, which is
 * possible because this is an extension method.
 */
using System;
using System.ServiceModel;

namespace LandeZa.OpticsPro.DopCommon.WCF
{
    public static class WCFExtensions
    {
        public static void CloseConnection(this ICommunicationObject serviceClient)
        {
            if (serviceClient != null && serviceClient.State == CommunicationState.Opened)
            {
                try
                {
                    serviceClient.Close(DopCommon.WCF.Helpers.DefaultTimeout);
                }
                catch (CommunicationException)
                {
                }
                catch (TimeoutException)
                {
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    serviceClient.Abort();
                    var disposable = serviceClient as IDisposable;
                    if(disposable != null)
                        disposable.Dispose();
                }
            }
        }
    }
}
