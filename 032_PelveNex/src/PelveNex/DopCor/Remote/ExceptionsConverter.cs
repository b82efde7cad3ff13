/*
 * Runs a remote call and translates WCF transport failures into this library's remote exception
 * types, passing any other exception through unchanged with its stack trace. The Action overload
 * wraps its call in a Func that returns a dummy false, so both overloads share one translation
 * path.
 */
using System;
using System.ServiceModel;
using LandeZa.OpticsPro.DopCommon.WCF;
using PelveNex.Logger.Extension;
using System.Threading;

using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.DopCor.Interfaces;
using LandeZa.OpticsPro.DopCommon;
using PelveNex.DopCor.Remote.Exceptions;

namespace PelveNex.DopCor.Remote
{
    internal class ExceptionsConverter
    {
        public static void Convert(Action expression)
        {
            Convert(() =>
            {
                expression();
                return false;
            });
        }

        public static TResult Convert<TResult>(Func<TResult> expression)
        {
            try
            {
                return expression();
            }
            catch (Exception ex)
            {
                // The tests run in order and the first match wins. EndpointNotFoundException
                // derives from the WCF CommunicationException, so it must be checked before the
                // general case, or an unreachable endpoint would be reported as a lost connection.
                if (ex is ObjectDisposedException)
                {
                    throw new Exceptions.CommunicationException("Connection lost", ex);
                }

                if (ex is TimeoutException)
                {
                    throw new Exceptions.CommunicationException("Timeout on connection attempt", ex);
                }

                if (ex is EndpointNotFoundException)
                {
                    throw new ConnexionOpenException("Unable to open connection", ex);
                }

                if (ex is System.ServiceModel.CommunicationException)
                {
                    throw new ConnexionLostException("Connection lost between OpticsPro and DopCor", ex);
                }

                throw;
            }
        }
    }
}
