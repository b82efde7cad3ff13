using System;
using System.Linq;
using System.Reflection;
using PostSharp.Aspects;

namespace PelveNex.Logger.Aspects
{
    /// <summary>
    /// logs exception, within a method, with a simple call message (for string culture-independent embedding)
    /// </summary>
    [Serializable]
    public sealed class LogExceptionAttribute : OnMethodBoundaryAspect
    {
        #region variable
        private readonly string loggerName;
        private readonly LogLevel level;
        private string exceptionMessage;
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="loggerName">name of the logger</param>
        /// <param name="level">log level</param>
        public LogExceptionAttribute(string loggerName, LogLevel level)
        {
            // PostSharp serializes the aspect after build-time initialization and restores it at
            // run time. That is why the class is marked Serializable and how these fields and the
            // prepared message reach the running code.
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
            // Built once at build time. For a method Save on type Shop.Orders this gives
            // "Exception in Shop.Orders.Save : ".
            this.exceptionMessage = "Exception in " + methodFullName + @" : ";
        }

        /// <summary>
        /// the exception craches is already traced from LogFullTraceAttribute
        /// need to be overrided when using LogException and LogFullTrace at the same times
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnException(MethodExecutionArgs args)
        {
            // Only the message channel is written, not the exception channel. FlowBehavior is left
            // untouched, so the exception keeps propagating. The text is built only if the level
            // is enabled.
            LoggerManager.Instance.Log(this.loggerName, this.level, () => $"{this.exceptionMessage}{args.Exception.Message} ({args.Exception})");
        }
        #endregion
    }
}
