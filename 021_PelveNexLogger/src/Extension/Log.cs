using System.Resources;

namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// provide an simple entry to logger 
    /// </summary>
    public class Log
    {
        /// <summary>
        /// lazy construction
        /// </summary>
        private static readonly Log LogHelperInstance = new Log();

        /// <summary>
        /// return an instance of helper
        /// </summary>
        public static Log Helper { get { return LogHelperInstance; } }
    }
 }
