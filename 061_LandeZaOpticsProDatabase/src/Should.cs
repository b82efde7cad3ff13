using System;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Database
{
    /// <summary>
    /// Argument checks of the catalogue entities: a missing argument is logged with the type that
    /// received it, then thrown as ArgumentNullException.
    /// </summary>
    internal static class Should
    {
        public static void BePassedArgumentNotNull(object argument, string argumentName, object receiver = null)
        {
            if (argument != null)
            {
                return;
            }

            Log.Helper.Database().Error("{0}: argument {1} cannot be null", receiver != null ? receiver.GetType().Name : "?", argumentName);
            throw new ArgumentNullException(argumentName);
        }
    }
}
