using System;
using System.Linq;
using System.Reflection;
using PostSharp.Aspects;

namespace PelveNex.Logger.Aspects
{
    /// <summary>
    /// logs trace informations, within a method, with a simple call message (for string culture-independent embedding)
    /// </summary>
    [Serializable]
    public sealed class LogQuickTraceAttribute : OnMethodBoundaryAspect
    {
        #region variable
        private readonly string loggerName;
        private readonly LogLevel level;
        private string enteringMessage;
        private string leavingMessage;
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="loggerName">name of the logger</param>
        /// <param name="level">log level</param>
        public LogQuickTraceAttribute(string loggerName, LogLevel level)
        {
            this.loggerName = loggerName;
            this.level = level;
        }
        #endregion

        #region OnMethodBoundaryAspect

        /// <summary>
        /// initializes the Trace part of the aspect with information needed to implement it
        /// </summary>
        /// <param name="method">methode</param>
        /// <param name="aspectInfo">aspect informations</param>
        public override void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
            //construct already the message
            string methodFullName = method.DeclaringType.FullName + '.' + method.Name;
            // This gives "Entering Shop.Orders.Save" for method Save on Shop.Orders. It is built
            // at build time, so no string work happens per call.
            this.enteringMessage = "Entering " + methodFullName;
            this.leavingMessage = "Leaving " + methodFullName;
        }

        /// <summary>
        /// gets information about method being initialize
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnEntry(MethodExecutionArgs args)
        {
            // A plain string is enough here because nothing varies between calls.
            LoggerManager.Instance.Log(this.loggerName, this.level, this.enteringMessage);
        }

        /// <summary>
        /// gets information about method being left
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnExit(MethodExecutionArgs args)
        {
            // This runs on both normal return and exception, so a throwing method logs "Leaving …
            // with exception" and then "Leaving …".
            LoggerManager.Instance.Log(this.loggerName, this.level, this.leavingMessage);
        }

        /// <summary>
        /// the exception craches is already traced from LogFullTraceAttribute
        /// need to be overrided when using LogException and LogFullTrace at the same times
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnException(MethodExecutionArgs args)
        {
            // Only the message channel is written, and the exception continues to propagate.
            LoggerManager.Instance.Log(this.loggerName, this.level, () => $"{this.leavingMessage} with exception: {args.Exception.Message} ({args.Exception})");
        }
        #endregion
    }
}
